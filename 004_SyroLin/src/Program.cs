using System;
using System.Windows.Forms;

namespace SyroLin
{
    static class Program
    {
        /// <summary>
        /// Starts SyroLin: the main window, titled with the program version.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new SyroLinForm(Application.ProductVersion));
        }
    }
}
