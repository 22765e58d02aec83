using System;
using System.Windows.Forms;

namespace SyroLin
{
    /// <summary>
    /// Members the other pieces call that have no body in the tree yet: the main window's own IR
    /// jobs (read, write, hibernate) and the configuration handed over by the log download window.
    /// </summary>
    public partial class SyroLinForm : Form, IMessageFilter
    {
        private void ReadConfigIr()
        {
        }

        private void WriteConfigIr()
        {
        }

        private void HibernateIr()
        {
        }

        private void ConfigUpdateEvent(byte[] config, EventArgs e)
        {
        }

        /// <summary>
        /// Runs after each product switch; the MSHA mode box's visibility is set by ProductSelect.
        /// </summary>
        private void UpdateMshaMode()
        {
        }
    }
}
