/*
 * Runs gas calibration on a detector reached through the injected IrWorker and keeps the four
 * calibration gas values, in H2S, CO, O2, LEL order, along with window geometry in application
 * settings. A Calibrate click snapshots the four values into CalGas and starts irBgWorker with a
 * single calibration job and a connection callback. The callback, IrConnectionEstablished, then
 * queues memory writes of the span gases ahead of that job. Progress events drive the bar and the
 * four PASS/FAIL labels, and the completion handler reports abort, error or result before
 * returning the buttons to Ready.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DALRERIX.Config.Interfaces;
using DALRERIX.Config.Sgc;
using DALRERIX.Config.Utils;
using DALRERIX.Utilities;
using IrCom;
using IrCom.Commands.Response;

namespace SyroLin
{
    public partial class Calibrate : Form
    {
        /// <summary>
        /// The progress handler writes this exact text, and the completion handler matches on it to
        /// find sensors that were still mid-calibration.
        /// </summary>
        private const String CALIBRATING = "Calibrating...";

        /// <summary>
        /// Shared with the background thread: DoWork runs on it, and the progress handler reads its
        /// Status and Job.
        /// </summary>
        private readonly IrWorker _irWorker;

        /// <summary>
        /// Drives SetButtonState. Cancelling keeps Cancel disabled until the completion handler
        /// restores Ready.
        /// </summary>
        private enum WorkStatus
        {
            Ready,
            Working,
            Cancelling,
        }

        /// <summary>
        /// Indexes 0 to 3 hold H2S, CO, O2 and LEL, the same order used by the settings string and
        /// by the span gas writes.
        /// </summary>
        private decimal[] CalGas { get; set; }

        /// <summary>
        /// InitializeComponent must run before RestoreSettings, which writes to the created
        /// controls. The labels are then cleared so their designer text is not shown.
        /// </summary>
        public Calibrate(IrWorker irWorker)
        {
            _irWorker = irWorker;
            InitializeComponent();
            RestoreSettings();
            SetButtonState(WorkStatus.Ready);
            status0.Text = status1.Text = status2.Text = status3.Text = String.Empty;
        }

        private void RestoreSettings()
        {
            FormUtils.GeometryFromString(Properties.Settings.Default.calWindowGeometry, this);

            // The saved string has the form "25;100;18;50". Any count other than four leaves the
            // designer defaults in place.
            var gasText = Properties.Settings.Default.calGases.Split(';');
            if (gasText.Length == 4)
            {
                CalGas = new[] {calGasH2s.Value, calGasCo.Value, calGasO2.Value, calGasLel.Value};
                for (var i = 0; i < gasText.Length; i++)
                {
                    // TryParse writes 0 when an entry fails to parse, so "25;x;18;50" yields CO 0
                    // whatever the seed was.
                    decimal.TryParse(gasText[i], out CalGas[i]);
                }

                // Setting Value fires O2ValueChanged for O2. A value outside a control's
                // Minimum/Maximum makes NumericUpDown throw.
                calGasH2s.Value = CalGas[0];
                calGasCo.Value = CalGas[1];
                calGasO2.Value = CalGas[2];
                calGasLel.Value = CalGas[3];
            }
        }

        private void SaveSettings()
        {
            // Geometry is kept only when the window is not minimized, so a minimized position is
            // not restored next time.
            if (WindowState != FormWindowState.Minimized)
            {
                Properties.Settings.Default.calWindowGeometry = FormUtils.GeometryToString(this);
            }
            // Joined in the same order RestoreSettings splits it.
            Properties.Settings.Default.calGases = string.Format("{0};{1};{2};{3}", calGasH2s.Value, calGasCo.Value,
                calGasO2.Value, calGasLel.Value);
            Properties.Settings.Default.Save();
        }

        private void SetProgressEmpty()
        {
            resultBar.BarBackColor = Color.FromArgb(0, 0, 0, 0);
            resultBar.BarForeColor = Color.FromArgb(0, 0, 0, 0);
        }

        private void SetProgressFail()
        {
            resultBar.BarBackColor = Color.FromArgb(255, 0, 0);
            resultBar.BarForeColor = Color.FromArgb(200, 0, 0);
        }

        private void SetProgressSuccess()
        {
            resultBar.BarBackColor = Color.FromArgb(190, 0, 0xE2, 0);
            resultBar.BarForeColor = Color.FromArgb(34, 170, 34);
        }

        /// <summary>
        /// The tooltip mirrors the text so long messages, such as an error message, stay readable.
        /// DoEvents pumps pending messages so the bar repaints at once.
        /// </summary>
        private void SetProgressText(string text)
        {
            resultBar.Text = text;
            toolTip.SetToolTip(resultBar, resultBar.Text);
            Application.DoEvents();
        }

        /// <summary>
        /// Only values strictly between 20.4 and 21.3 are replaced: 20.9 becomes 18, while 20.4 and
        /// 21.3 stay.
        /// </summary>
        private void O2ValueChanged(object sender, EventArgs e)
        {
            NumericUpDown numericUpDown = (NumericUpDown) sender;
            if (numericUpDown.Value > (decimal) 20.4 &&
                numericUpDown.Value < (decimal) 21.3)
            {
                numericUpDown.Value = (decimal) 18;
            }
        }

        /// <summary>
        /// Calibrate and Cancel share one position, so each state shows exactly one of them.
        /// </summary>
        private void SetButtonState(WorkStatus status)
        {
            switch (status)
            {
                case WorkStatus.Ready:
                    calibrateButton.Visible = true;
                    calibrateButton.Enabled = true;
                    actionCancelButton.Visible = false;
                    calGasO2.Enabled = calGasCo.Enabled = calGasH2s.Enabled = calGasLel.Enabled = true;
                    break;
                case WorkStatus.Working:
                    calibrateButton.Visible = false;
                    actionCancelButton.Visible = true;
                    actionCancelButton.Enabled = true;
                    status0.Text = status1.Text = status2.Text = status3.Text = String.Empty;
                    calGasO2.Enabled = calGasCo.Enabled = calGasH2s.Enabled = calGasLel.Enabled = false;
                    break;
                case WorkStatus.Cancelling:
                    calibrateButton.Visible = false;
                    actionCancelButton.Visible = true;
                    actionCancelButton.Enabled = false;
                    calGasO2.Enabled = calGasCo.Enabled = calGasH2s.Enabled = calGasLel.Enabled = true;
                    break;
            }
        }

        /// <summary>
        /// The buttons switch first, which hides Calibrate so a second run cannot start while the
        /// worker is busy.
        /// </summary>
        private void CalibrationButtonClick(object sender, EventArgs e)
        {
            SetButtonState(WorkStatus.Working);
            StartIrBackground();
        }

        /// <summary>
        /// CancelAsync only requests a stop. The button stays disabled until RunWorkerCompleted
        /// sets Ready.
        /// </summary>
        private void CancelButtonClick(object sender, EventArgs e)
        {
            SetButtonState(WorkStatus.Cancelling);
            CancelIrBackground(sender, e);
        }

        private void ExitButtonClick(object sender, EventArgs e)
        {
            Close();
        }

        private void FormClosingEvent(object sender, FormClosingEventArgs e)
        {
            // A close by the user is cancelled and the form only hidden, so the same instance stays
            // alive; an application exit or a shutdown goes ahead. Settings are saved on every close.
            e.Cancel = e.CloseReason == CloseReason.UserClosing;
            Hide();
            SaveSettings();
        }

        private void StartIrBackground()
        {
            // The success colours are set again so a previous failure's red bar does not carry
            // over.
            resultBar.Value = 0;
            SetProgressSuccess();
            SetProgressText("Establishing connection...");

            // Starts with only the calibration job. IrConnectionEstablished inserts further jobs
            // ahead of it.
            var jobs = new List<IrWorkerJob> {new IrWorkerJob(_irWorker.IrCalibrationWorker, null, null)};

            // Snapshot taken before the worker starts. The connection callback reads these values.
            CalGas = new[] {calGasH2s.Value, calGasCo.Value, calGasO2.Value, calGasLel.Value};

            irBgWorker.RunWorkerAsync(new IrWorkerArg(jobs, IrWorkerArg.Detectors, IrConnectionEstablished));
        }

        /// <summary>
        /// Every Insert(0) goes to the front, so the final order is transfer, set-time, calibration
        /// for other detectors, and transfer, calibration for an Sgc.
        /// </summary>
        private void IrConnectionEstablished(IrWorkerArg arg)
        {
            var list = new List<IrMem>();

            var detector = Detector.IDetectorFromId((byte) _irWorker.Id);
            var sgc = detector as ISgcDetector;
            if (sgc != null)
            {
                var sgcGas = detector.Gas[0];
                // A single-sensor Sgc takes one of the four entries: O2, CO, or H2S otherwise.
                switch (_irWorker.irHost.Identity.SensorsPresent)
                {
                    case IdentifyResponse.SensorFlags.O2:
                        sgcGas.SpanGas = CalGas[2];
                        break;
                    case IdentifyResponse.SensorFlags.CO:
                        sgcGas.SpanGas = CalGas[1];
                        break;
                    default:
                        sgcGas.SpanGas = CalGas[0];
                        break;
                }
                // An Sgc writes at gas address plus 24. Other detectors use plus 10. The same
                // offset is also passed to Generate.
                list.Add(new IrMem(detector.Gas[0].Address + 24, detector.Gas[0].Generate(24, 2)));
            }
            else
            {
                for (var i = 0; i < detector.Gas.Length; i++)
                {
                    var gas = detector.Gas[i];
                    // The i-th detector gas takes the i-th field value, so detector gas order has
                    // to follow H2S, CO, O2, LEL.
                    gas.SpanGas = CalGas[i];
                    list.Add(new IrMem(gas.Address + 10, gas.Generate(10, 2)));
                }

                arg.Jobs.Insert(0, new IrWorkerJob(_irWorker.IrCmdSetTime, null, null));
            }
            arg.Jobs.Insert(0, new IrWorkerJob(_irWorker.IrCmdTransfer, null, new IrTransfer(_irWorker.irHost, list)));
        }

        private void CancelIrBackground(object sender, EventArgs e)
        {
            irBgWorker.CancelAsync();
        }

        private void IrBackgroundFinished()
        {
            SetButtonState(WorkStatus.Ready);
        }

        private void IrBgWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            _irWorker.DoWork(sender, e);
        }

        private void IrBgWorkerProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            SetProgressText(_irWorker.Status);
            // Clamped so an overshoot, such as 130, shows as 100.
            resultBar.Value = e.ProgressPercentage <= 100 ? e.ProgressPercentage : 100;

            var statusLabels = new[] {status0, status1, status2, status3};
            var responses = _irWorker.Job.UserResponse as SensorStatusResponse[];
            // The labels change only when the job's UserResponse is a SensorStatusResponse array
            // with at least four entries. Only the first four are used.
            if (responses == null || responses.Length < statusLabels.Length)
            {
                return;
            }

            for (var i = 0; i < statusLabels.Length; i++)
            {
                var response = responses[i];
                if (response == null)
                {
                    // A null entry leaves that label's previous text in place.
                    continue;
                }
                // The checks run in precedence order: disabled, then in progress, then failed or
                // due, and anything left is PASS.
                if (response.IsDisabled)
                {
                    statusLabels[i].Text = string.Empty;
                    continue;
                }
                if (response.CalibrationIsInProgress)
                {
                    statusLabels[i].Text = CALIBRATING;
                    continue;
                }
                if (response.LastCalibrationFailed || response.CalibrationIsDue)
                {
                    statusLabels[i].Text = "FAIL";
                    continue;
                }
                statusLabels[i].Text = "PASS";
            }
        }

        private void IrBgWorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            var statusLabels = new[] {status0, status1, status2, status3};
            // After a cancel, labels still showing CALIBRATING read Aborted and the bar empties.
            // After an error, they are blanked and the full red bar carries the message.
            if (e.Cancelled)
            {
                SetProgressText("Calibration Aborted");
                foreach (var label in statusLabels)
                {
                    label.Text = label.Text == CALIBRATING ? "Aborted" : label.Text;
                }
                resultBar.Value = 0;
            }
            else if (e.Error != null)
            {
                SetProgressFail();
                resultBar.Value = 100;
                foreach (var label in statusLabels)
                {
                    label.Text = label.Text == CALIBRATING ? string.Empty : label.Text;
                }
                SetProgressText(e.Error.Message);
            }
            else
            {
                resultBar.Value = 100;
                SetProgressText(e.Result.ToString());
            }
            // Reached on every outcome, so the form always returns to Ready.
            IrBackgroundFinished();
        }
    }
}
