/*
 * Lets the user pick a firmware file, check it, and start an upgrade of the connected detector on
 * a background worker. Changing the path text picks the check by extension: a `.img` file is read
 * as one image, and any other file as a multi-image file with one entry per detector Id. Either
 * check sets the buttons to `Ready` or `Waiting`. The upgrade click builds one job, either the
 * path or the bytes of the entry for the connected detector, and passes it to `StartIrBackground`.
 * `IrConnectionCheck` is handed to the worker argument to vet the version, and the worker events
 * drive the result bar until `IrBackgroundFinished` restores the buttons.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DALRERIX.Utilities;
using DALRERIX.Controls;
using IrCom;

namespace SyroLin
{
    public partial class FirmwareUpgrade : Form
    {
        /// <summary>
        /// Set by `FwImageValidate` for a single image, or from the matching entry at upgrade time
        /// for a multi-image file. `StartIrBackground` and `IrConnectionCheck` both read it, so it
        /// must be non-null before an upgrade starts.
        /// </summary>
        private IrFwImage FwImage { get; set; }
        private IrDfwImage DfwImage { get; set; }
        /// <summary>
        /// Picks the job payload in `FwUpgradeButtonClick`: the file path when true, or bytes cut
        /// from the multi-image file when false.
        /// </summary>
        private bool SingleImg { get; set; }

        private readonly IrWorker _irWorker;

        public FirmwareUpgrade(IrWorker irWorker)
        {
            _irWorker = irWorker;
            // Controls must exist before `RestoreSettings` writes to them. Restoring the saved
            // path fires `TextChanged`, so that file is checked at once.
            InitializeComponent();
            RestoreSettings();
        }
        /// <summary>
        /// Each value maps to one button layout in `SetButtonState`.
        /// </summary>
        private enum WorkStatus
        {
            Waiting,
            Ready,
            Working,
            Cancelling
        }
        private void RestoreSettings()
        {
            FormUtils.GeometryFromString(Properties.Settings.Default.FwUpgradeWindowGeometry, this);
            fwImageTextBox.Text = Properties.Settings.Default.FwUpgradeImage;
        }
        private void SaveSettings()
        {
            // The geometry of a minimized window is skipped, so the last normal geometry stays
            // saved.
            if (WindowState != FormWindowState.Minimized)
            {
                Properties.Settings.Default.FwUpgradeWindowGeometry = FormUtils.GeometryToString(this);
            }

            Properties.Settings.Default.FwUpgradeImage = fwImageTextBox.Text;
            Properties.Settings.Default.Save();
        }

        private void SetProgressEmpty()
        {
            // Alpha 0 on both colours makes the bar fully transparent until a result is shown.
            resultBar.BarBackColor = Color.FromArgb(0x00, 0x00, 0x00, 0x00);
            resultBar.BarForeColor = Color.FromArgb(0x00, 0x00, 0x00, 0x00);
        }
        private void SetProgressFail()
        {
            resultBar.BarBackColor = Color.FromArgb(0xFF, 0x00, 0x00);
            resultBar.BarForeColor = Color.FromArgb(0xC8, 0x00, 0x00);
        }
        private void SetProgressSuccess()
        {
            resultBar.BarBackColor = Color.FromArgb(0xBE, 0x00, 0xE2, 0x00);
            resultBar.BarForeColor = Color.FromArgb(0x22, 0xAA, 0x22);
        }
        private void SetProgressText(string text)
        {
            resultBar.Text = text;
            toolTip.SetToolTip(resultBar, resultBar.Text);
            // Pumps pending messages so the new text paints even when the caller then blocks the
            // UI thread.
            Application.DoEvents();
        }

        private void FwImageValidate()
        {
            text_FwInfo.Text = string.Empty;
            string path = fwImageTextBox.Text;
            FwImage = new IrFwImage(path);
            resultBar.Text = string.Empty;
            SetProgressEmpty();

            // The image must parse and its Id must be one of the known detectors.
            if (FwImage.Valid && IrWorkerArg.Detectors.Contains(FwImage.Id))
            {
                text_FwInfo.Text = FwImage.ToString();
                SetButtonState(WorkStatus.Ready);
            }
            else
            {
                text_FwInfo.Text = "Invalid firmware image";
                // Cleared so a rejected image is not used later.
                FwImage = null;
                SetButtonState(WorkStatus.Waiting);
            }
        }

        private void DfwImageValidate()
        {
            text_FwInfo.Text = string.Empty;
            string path = fwImageTextBox.Text;
            bool anyMatch = false;
            DfwImage = new IrDfwImage(path);
            resultBar.Text = string.Empty;
            SetProgressEmpty();

            if (DfwImage.Valid)
            {
                // One usable entry is enough. For example, a file with entries for three Ids, one
                // of them known, counts as valid.
                foreach (IrDfwImageHelper dfwH in DfwImage.dfwHelpers)
                {
                    if (dfwH.Irfwimage.Valid && IrWorkerArg.Detectors.Contains(dfwH.Id))
                        anyMatch = true;
                }
            }
            // Also reached when the file itself is invalid, since `anyMatch` stays false.
            if (!anyMatch)
            {
                text_FwInfo.Text = "Invalid multi-firmware image";

            }
            else
            {
                text_FwInfo.Text = "Valid firmware image";
            }
            SetButtonState(anyMatch ? WorkStatus.Ready : WorkStatus.Waiting);
        }

        /// <summary>
        /// The upgrade and cancel buttons sit at almost the same spot, so toggling their visibility
        /// swaps one for the other. `Working` keeps cancel enabled. `Cancelling` disables it until
        /// the worker completes.
        /// </summary>
        private void SetButtonState(WorkStatus status)
        {
            switch (status)
            {
                case WorkStatus.Waiting:
                    fwImageTextBox.AllowDrop = true;
                    fwUpgradeButton.Visible = true;
                    fwUpgradeButton.Enabled = false;
                    fwUpgradeCancelButton.Visible = false;
                    fwImageBrowseButton.Enabled = true;
                    break;

                case WorkStatus.Ready:
                    fwImageTextBox.AllowDrop = true;
                    fwUpgradeButton.Visible = true;
                    fwUpgradeButton.Enabled = true;
                    fwUpgradeCancelButton.Visible = false;
                    fwImageBrowseButton.Enabled = true;
                    break;

                case WorkStatus.Working:
                    fwImageTextBox.AllowDrop = false;
                    fwUpgradeButton.Visible = false;
                    fwUpgradeCancelButton.Visible = true;
                    fwUpgradeCancelButton.Enabled = true;
                    fwImageBrowseButton.Enabled = false;
                    break;

                case WorkStatus.Cancelling:
                    fwImageTextBox.AllowDrop = false;
                    fwUpgradeButton.Visible = false;
                    fwUpgradeCancelButton.Visible = true;
                    fwUpgradeCancelButton.Enabled = false;
                    fwImageBrowseButton.Enabled = false;
                    break;
            }
        }

        private void FwImageDragEnter(object sender, DragEventArgs e)
        {
            // Only file drops get an effect. Anything else keeps the default none, and the drop is
            // refused.
            if (e.Data.GetDataPresent(DataFormats.FileDrop, false))
            {
                e.Effect = DragDropEffects.All;
            }
        }
        private void FwImageDrop(object sender, DragEventArgs e)
        {
            string[] paths = (string[])e.Data.GetData(DataFormats.FileDrop);
            // Only the first dropped file is used.
            string path = paths[0];
            // Setting the text fires `TextChanged`, which checks the new file.
            fwImageTextBox.Text = path;
            // Puts the caret near the end so the file name, not the start of a long path, is
            // visible.
            fwImageTextBox.SelectionStart = fwImageTextBox.Text.Length - 1;
        }
        private void FwImageBrowse(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog
            {
                Filter = @"Image Files (*.img, *.dfw)|*.img; *.dfw",
                RestoreDirectory = true
            };
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                string path = dlg.FileName;
                fwImageTextBox.Text = path;
                fwImageTextBox.SelectionStart = fwImageTextBox.Text.Length - 1;
            }
        }
        private void FwImageTextBoxTextChanged(object sender, EventArgs e)
        {
            // Case and trailing spaces are ignored, so `C:\fw\a.IMG` counts as `.img`. Every other
            // extension, or none, goes to the multi-image check.
            if (Path.GetExtension(fwImageTextBox.Text).ToLower().Trim() == ".img")
            {
                SingleImg = true;
                FwImageValidate();
            }
            else
            {
                SingleImg = false;
                DfwImageValidate();
            }

        }
        private void FwUpgradeButtonClick(object sender, EventArgs e)
        {
            SetButtonState(WorkStatus.Working);

            List<IrWorkerJob> jobs = new List<IrWorkerJob>();

            // The single-image job carries the path, and no connection is made here.
            if (SingleImg)
            {
                 jobs = new List<IrWorkerJob>
                    {
                        new IrWorkerJob(_irWorker.FirmwareUpgradeWorker, null, fwImageTextBox.Text)
                    };
            }
            else
            {
                try
                {
                    using (BinaryReader reader = new BinaryReader(new FileStream(fwImageTextBox.Text, FileMode.Open, FileAccess.Read)))
                    {
                        try
                        {
                            // The connection is made here on the UI thread, before the lookup that
                            // compares entries with `_irWorker.Id`.
                            _irWorker.irHost.EstablishConnection();
                            _irWorker.irHost.Identify();

                            // Exactly one entry must match the connected detector's Id; none or
                            // several throws InvalidOperationException, shown as a failure below.
                            var curr = DfwImage.dfwHelpers.Single(x => x.Id == _irWorker.Id);
                            FwImage = curr.Irfwimage;
                            // The entry is a slice of the file. For example, `StartAddress` 0x100
                            // and `ImageSize` 0x2000 read bytes 0x100 through 0x20FF.
                            byte[] fwImage = new byte[curr.ImageSize];

                            reader.BaseStream.Position = curr.StartAddress;
                            reader.Read(fwImage, 0, (int)curr.ImageSize);

                            jobs = new List<IrWorkerJob>
                            {
                                new IrWorkerJob(_irWorker.FirmwareUpgradeWorker, null, fwImage)
                            };
                            reader.Close();
                        }
                        catch (IrCom.IrException)
                        {
                            // An `IrException` reaches the outer handler like any other failure.
                            throw;
                        }
                        finally
                        {
                            reader.Close();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // No single entry for this detector, or the file or the connection failed:
                    // nothing is started, and the failure is shown.
                    SetProgressFail();
                    // A full red bar marks the failure.
                    resultBar.Value = 100;
                    SetProgressText(ex.Message);
                    // Returns the buttons to `Ready` even though no worker ran.
                    IrBackgroundFinished();
                    return;
                }
            }

            StartIrBackground(jobs);
        }
        private void CancelUpgradeButtonClick(object sender, EventArgs e)
        {
            // Shows the pending state at once. The worker ends on its own after the request.
            SetButtonState(WorkStatus.Cancelling);
            CancelIrBackground(sender, e);
        }
        private void ExitButtonClick(object sender, EventArgs e)
        {
            Close();
        }
        private void FormClosingEvent(object sender, FormClosingEventArgs e)
        {
            // Closing by the user is cancelled and the window only hidden, so the same instance can
            // be shown again with its state; an application exit or a shutdown goes ahead. Settings
            // are saved on every close.
            e.Cancel = e.CloseReason == CloseReason.UserClosing;
            Hide();
            SaveSettings();
        }

        private void StartIrBackground(List<IrWorkerJob> jobs)
        {
            // Cleared again in `IrBackgroundFinished`.
            UseWaitCursor = true;
            
            resultBar.Value = 0;
            SetProgressSuccess();
            SetProgressText("Establishing connection...");
            // The argument carries the jobs, the image Id and `IrConnectionCheck` as a callback.
            // `FwImage` must be set by now.
            irBgWorker.RunWorkerAsync(new IrWorkerArg(jobs, FwImage.Id, IrConnectionCheck));
        }

        private void IrConnectionCheck(IrWorkerArg arg)
        {
            // Compares the detector's reported revision with the image revision, and can throw to
            // stop the upgrade.
            FwVersion currFw = FwVersion.Parse(_irWorker.irHost.Identity.FirmwareRevisionStr);
            FwVersion upgradeFw = FwVersion.Parse(FwImage.FirmwareRev);

            // The set-time job goes in at index 0 so it runs before the upgrade job. This happens
            // even when the version check below is skipped.
            if (IrWorker.IsMgcFamily(arg.Client))
            {
                arg.Jobs.Insert(0, new IrWorkerJob(_irWorker.IrCmdSetTime, null, null));
            }

            // If either revision fails to parse, no check is made and the upgrade goes ahead.
            if (currFw == null || upgradeFw == null) return;

            // For example, detector 0x0203 and image 0x0201 is a downgrade and asks first. Only
            // Yes continues, while No or Cancel throw.
            if (upgradeFw.VersionHex < currFw.VersionHex)
            {
                DialogResult dr = MessageBox.Show($"Firmware on detector ({currFw}) is newer than upgrade image ({upgradeFw}). Continue upgrading?",
                    @"Confirm Upgrade",
                    MessageBoxButtons.YesNoCancel,
                    MessageBoxIcon.Question
                    );
                if (dr != DialogResult.Yes)
                {
                    throw new IrException(@"Downgrade Canceled");
                }
            }
            else if ((upgradeFw.VersionHex == currFw.VersionHex) && !(Opt.FactoryMode))
            {
                MessageBox.Show($"Firmware on detector ({currFw}) is same as upgrade image.",
                    @"Upgrade Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation);
                throw new IrException(@"Detector firmware already upgraded");
            }
        }

        private void CancelIrBackground(object sender, EventArgs e)
        {
            // This only requests cancellation. The outcome arrives through
            // `IrBgWorkerRunWorkerCompleted`.
            irBgWorker.CancelAsync();
        }
        private void IrBackgroundFinished()
        {
            SetButtonState(WorkStatus.Ready);
            UseWaitCursor = false;
            // Reassigning the position makes the cursor refresh now instead of on the next mouse
            // move.
            Cursor.Position = Cursor.Position;
        }

        private void IrBgWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            // All upgrade work runs in `_irWorker`, off the UI thread.
            _irWorker.DoWork(sender, e);
        }
        private void IrBgWorkerProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // The text comes from the worker's `Status`, and the percentage comes from the event.
            SetProgressText(_irWorker.Status);
            resultBar.Value = e.ProgressPercentage;
        }
        private void IrBgWorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Cancellation is checked first. It zeroes the bar and keeps the current colours.
            if (e.Cancelled)
            {
                SetProgressText(@"Cancelled");
                resultBar.Value = 0;
            }
            else if (e.Error != null)
            {
                SetProgressFail();
                resultBar.Value = 100;
                SetProgressText(e.Error.Message);
            }
            else
            {
                resultBar.Value = 100;
                // Shows the result that `DoWork` set on the event.
                SetProgressText(e.Result.ToString());
            }

            // Every outcome returns the buttons to `Ready`, so a new upgrade can be started.
            IrBackgroundFinished();
        }
    }
}
