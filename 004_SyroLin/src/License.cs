/*
 * Licence-entry dialog: clicking Unlock copies the licence key text into key and closes; otherwise
 * key stays empty.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace SyroLin
{
    public partial class License : Form
    {
        public string key = "";

        public License()
        {
            InitializeComponent();
        }

        private void buttonUnlock_MouseClick(object sender, MouseEventArgs e)
        {
            key = textBoxLicenceKey.Text;
            Close();
        }
    }
}
