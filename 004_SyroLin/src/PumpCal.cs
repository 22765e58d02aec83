// PumpCal: the pump calibration dialog is not in the tree; this is the smallest dialog that takes
// the IrWorker, and it does no calibration (see README).
using System.Windows.Forms;

namespace SyroLin
{
    public class PumpCal : Form
    {
        private readonly IrWorker _irWorker;

        public PumpCal(IrWorker irWorker)
        {
            _irWorker = irWorker;

            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PumpCal));
            Label info = new Label
                         {
                             Text = "Pump calibration is not available in this version.",
                             Dock = DockStyle.Fill,
                             TextAlign = System.Drawing.ContentAlignment.MiddleCenter
                         };
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.Add(info);
            Controls.Add(ok);
            AcceptButton = ok;
            ClientSize = new System.Drawing.Size(300, 100);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            Text = "Pump Calibration";
        }
    }
}
