using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DALRERIX.Utilities;
using IrCom;
using IrCom.Commands;
using IrCom.Commands.Request;
using Response = IrCom.Commands.Response;

namespace SyroLin
{
    /// <summary>
    /// Dialog that checks a firmware image file and runs the upgrade on irBgWorker through the
    /// shared IrWorker. Closing only hides it, so the same instance can be shown again.
    /// </summary>
    public class FirmwareUpgrade : Form
    {

        /// <summary>
        /// Waiting means no valid image, Ready means an upgrade can start, Working means a run is
        /// in progress and can be cancelled, and Cancelling means cancel was requested and the form
        /// waits for the worker to end.
        /// </summary>
        private enum WorkStatus { Waiting, Ready, Working, Cancelling };
        /// <summary>
        /// Null whenever the text box does not name a valid image for a listed detector. The
        /// Upgrade button is enabled only while it is set, and StartIrBackground and
        /// IrConnectionCheck read its Id and FirmwareRev.
        /// </summary>
        private IrFwImage FwImage { get; set; }

        // ReSharper disable once InconsistentNaming
        private readonly IrWorker _irWorker;

        public FirmwareUpgrade(IrWorker irWorker)
        {
            _irWorker = irWorker;
            InitializeComponent();
            // Must follow InitializeComponent, since it writes to controls. A non-empty stored
            // path fires TextChanged, so that image is validated at once.
            RestoreSettings();
        }

        private void RestoreSettings()
        {
            DALRERIX.Utilities.FormUtils.GeometryFromString(Properties.Settings.Default.FwUpgradeWindowGeometry, this);
            fwImageTextBox.Text = Properties.Settings.Default.FwUpgradeImage;
        }

        private void SaveSettings()
        {
            // The bounds of a minimized window are not its normal geometry, so the last saved
            // geometry is kept instead.
            if (WindowState != FormWindowState.Minimized)
            {
                Properties.Settings.Default.FwUpgradeWindowGeometry = DALRERIX.Utilities.FormUtils.GeometryToString(this);
            }

            Properties.Settings.Default.FwUpgradeImage = fwImageTextBox.Text;
            Properties.Settings.Default.Save();
        }

        //disable
        private void SetProgressEmpty()
        {
            // Alpha 0 leaves the bar transparent, so no result colour shows.
            resultBar.BarBackColor = System.Drawing.Color.FromArgb(0, 0, 0, 0); //'ControlFill'
            resultBar.BarForeColor = System.Drawing.Color.FromArgb(0, 0, 0, 0); //'ControlFill'
        }

        //error
        private void SetProgressFail()
        {
            resultBar.BarBackColor = System.Drawing.Color.FromArgb(255, 0, 0); //'ErrorFill'
            resultBar.BarForeColor = System.Drawing.Color.FromArgb(200, 0, 0); //'ErrorFill'
        }

        //success
        private void SetProgressSuccess()
        {
            resultBar.BarBackColor = System.Drawing.Color.FromArgb(190, 0, 226, 0); //'WarningFill' (B)
            resultBar.BarForeColor = System.Drawing.Color.FromArgb(34, 170, 34); //'WarningFill' (F)
        }

        private void SetProgressText(string text)
        {
            resultBar.Text = text;
            toolTip.SetToolTip(resultBar, resultBar.Text);
            // Lets the bar repaint while a UI-thread handler is still running, for example before
            // RunWorkerAsync in StartIrBackground.
            System.Windows.Forms.Application.DoEvents();
        }

        private void FwImageValidate()
        {
            string image = fwImageTextBox.Text;
            FwImage = new IrFwImage(image);

            // reset progress bar
            resultBar.Text = string.Empty;
            SetProgressEmpty();

            // The image must parse as valid, and its Id must be in IrWorkerArg.Detectors, which
            // accepts more IDs in factory mode.
            if (FwImage.Valid && IrWorkerArg.Detectors.Contains(FwImage.Id))
            {
                fwInfoLabel.Text = FwImage.ToString();
                SetButtonState(WorkStatus.Ready);
            }
            else
            {
                fwInfoLabel.Text = "Invalid firmware image";
                FwImage = null;
                SetButtonState(WorkStatus.Waiting);
            }
            // The label is hidden in the designer until the first validation has run.
            fwInfoLabel.Visible = true; // don't show until we have info

        }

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

        /// <summary>
        /// Only file drops are accepted. Any other data leaves the effect unchanged, so no drop is
        /// offered.
        /// </summary>
        private void FwImageDragEnter(object sender, DragEventArgs e)
        {
            // enable drag and drop events 
            if (e.Data.GetDataPresent(DataFormats.FileDrop, false))
                e.Effect = DragDropEffects.All;
        }
        /// <summary>
        /// Only the first file of a multi-file drop is used. Setting Text triggers validation
        /// through TextChanged.
        /// </summary>
        private void FwImageDrop(object sender, DragEventArgs e)
        {
            // drag complete 
            string fileDropped = ((string[])e.Data.GetData(DataFormats.FileDrop))[0];
            fwImageTextBox.Text = fileDropped;
            fwImageTextBox.SelectionStart = fwImageTextBox.Text.Length - 1;
        }

        private void FwImageBrowse(object sender, EventArgs e)
        {
            var fwImageBrowse = new OpenFileDialog
            {
                Filter = "Image Files (*.img)|*.img",
                RestoreDirectory = true
            };

            if (fwImageBrowse.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                fwImageTextBox.Text = fwImageBrowse.FileName;
                fwImageTextBox.SelectionStart = fwImageTextBox.Text.Length - 1;
            }
        }

        private void FwImageTextBoxTextChanged(object sender, EventArgs e)
        {
            FwImageValidate();
        }

        private void FwUpgradeButtonClick(object sender, EventArgs e)
        {
            // The buttons switch before the job is queued, so a second click cannot start another
            // run.
            SetButtonState(WorkStatus.Working);

            // The upgrade is the only queued job. IrConnectionCheck may insert a set-time job
            // ahead of it once connected.
            var jobs = new List<IrWorkerJob>
                           {
                               // 1. upgrade 
                               new IrWorkerJob(_irWorker.FirmwareUpgradeWorker, null, fwImageTextBox.Text)
                           };

            StartIrBackground(jobs);
        }

        private void CancelUpgradeButtonClick(object sender, EventArgs e)
        {
            // This only requests cancellation. The buttons stay disabled until RunWorkerCompleted
            // calls IrBackgroundFinished.
            SetButtonState(WorkStatus.Cancelling);
            CancelIrBackground(sender, e);
        }

        private void ExitButtonClick(object sender, EventArgs e)
        {
            Close();
        }

        private void FormClosingEvent(object sender, FormClosingEventArgs e)
        {
            // The form is hidden rather than disposed, so the instance and its worker survive.
            // Settings are saved on every hide.
            e.Cancel = true;
            Hide();
            SaveSettings();
        }

        private void StartIrBackground(List<IrWorkerJob> jobs)
        {
            UseWaitCursor = true;
            resultBar.Value = 0;
            SetProgressSuccess();
            SetProgressText("Establishing connection...");

            // The image Id is the client to connect to. IrConnectionCheck runs on the worker
            // thread after the handshake, and an exception it throws ends the run as an error.
            irBgWorker.RunWorkerAsync(new IrWorkerArg(jobs, FwImage.Id, IrConnectionCheck));
        }

        /// <summary>
        /// If either version fails to parse, the check is skipped and the upgrade proceeds. An
        /// older image asks first, and any answer but Yes aborts. An identical version is refused
        /// unless factory mode is on.
        /// </summary>
        private void IrConnectionCheck(IrWorkerArg arg)
        {
            FwVersion irVer = FwVersion.Parse(_irWorker.irHost.Identity.FirmwareRevisionStr);
            FwVersion imgVer = FwVersion.Parse(FwImage.FirmwareRev);

            if (irVer == null || imgVer == null)
            {
                return;
            }
            else if (imgVer.VersionHex < irVer.VersionHex)
            {
                DialogResult dr = MessageBox.Show(string.Format("Firmware on detector ({0}) is newer than upgrade image ({1}). Continue upgrading?", irVer.ToString(), imgVer.ToString()),
                    "Confirm Upgrade",
                    MessageBoxButtons.YesNoCancel,
                    MessageBoxIcon.Question);
                if (dr != DialogResult.Yes)
                {
                    throw new IrException("Downgrade Canceled");
                }
            }
            else if ((imgVer.VersionHex == irVer.VersionHex) && !Opt.FactoryMode)
            {
                MessageBox.Show(string.Format("Firmware on detector ({0}) is same as upgrade image.", irVer.ToString()),
                    "Upgrade Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation);
                throw new IrException("Detector firmware already upgraded");
            }

            // Non-SGC detectors get their clock set before the upgrade. Inserting at index 0 works
            // because DoWork walks Jobs only after this callback returns.
            if (!IrWorker.IsSgcFamilyId(arg.Client))
            {
                arg.Jobs.Insert(0, new IrWorkerJob(_irWorker.IrCmdSetTime));                
            }
        }

        private void CancelIrBackground(object sender, EventArgs e)
        {
            irBgWorker.CancelAsync();
        }

        private void IrBackgroundFinished()
        {
            SetButtonState(WorkStatus.Ready);
            UseWaitCursor = false; // back to normal
            // Reassigning the position makes Windows re-query the cursor, so the wait cursor
            // clears without the mouse moving.
            Cursor.Position = Cursor.Position; //force cursor handle to update
        }

        /*** IR thread ***/
        private void IrBgWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            _irWorker.DoWork(sender, e);
        }

        private void IrBgWorkerProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Runs on the UI thread. The text comes from the worker's Status, not from the event.
            SetProgressText(_irWorker.Status);
            resultBar.Value = e.ProgressPercentage;
        }

        private void IrBgWorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Cancelled and Error must be checked before Result, because reading Result throws in
            // either case.
            if (e.Cancelled)
            {
                SetProgressText("Cancelled");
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
                // DoWork presets Result to "Success!", so a run with no job output still has text
                // here.
                SetProgressText(e.Result.ToString());
            }
            IrBackgroundFinished();
        }


        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button fwUpgradeCancelButton;
        private System.Windows.Forms.Button fwUpgradeButton;
        private System.Windows.Forms.Label fwInfoLabel;
        private System.Windows.Forms.TextBox fwImageTextBox;
        private System.Windows.Forms.Button fwImageBrowseButton;
        private System.Windows.Forms.Label label1;
        private DALRERIX.Controls.ProgressBarLabel resultBar;
        private System.Windows.Forms.ToolTip toolTip;
        private System.ComponentModel.BackgroundWorker irBgWorker;
        private Button exitButton;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FirmwareUpgrade));
            this.fwUpgradeCancelButton = new System.Windows.Forms.Button();
            this.fwUpgradeButton = new System.Windows.Forms.Button();
            this.fwInfoLabel = new System.Windows.Forms.Label();
            this.fwImageTextBox = new System.Windows.Forms.TextBox();
            this.fwImageBrowseButton = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.resultBar = new DALRERIX.Controls.ProgressBarLabel();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.irBgWorker = new System.ComponentModel.BackgroundWorker();
            this.exitButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // fwUpgradeCancelButton
            // 
            this.fwUpgradeCancelButton.Location = new System.Drawing.Point(186, 55);
            this.fwUpgradeCancelButton.Name = "fwUpgradeCancelButton";
            this.fwUpgradeCancelButton.Size = new System.Drawing.Size(75, 23);
            this.fwUpgradeCancelButton.TabIndex = 4;
            this.fwUpgradeCancelButton.Text = "Cancel";
            this.fwUpgradeCancelButton.UseVisualStyleBackColor = true;
            this.fwUpgradeCancelButton.Visible = false;
            this.fwUpgradeCancelButton.Click += new System.EventHandler(this.CancelUpgradeButtonClick);
            // 
            // fwUpgradeButton
            // 
            this.fwUpgradeButton.Enabled = false;
            this.fwUpgradeButton.Location = new System.Drawing.Point(187, 55);
            this.fwUpgradeButton.Name = "fwUpgradeButton";
            this.fwUpgradeButton.Size = new System.Drawing.Size(75, 23);
            this.fwUpgradeButton.TabIndex = 3;
            this.fwUpgradeButton.Text = "Upgrade";
            this.fwUpgradeButton.UseVisualStyleBackColor = true;
            this.fwUpgradeButton.Click += new System.EventHandler(this.FwUpgradeButtonClick);
            // 
            // fwInfoLabel
            // 
            this.fwInfoLabel.AutoSize = true;
            this.fwInfoLabel.Location = new System.Drawing.Point(15, 55);
            this.fwInfoLabel.Name = "fwInfoLabel";
            this.fwInfoLabel.Size = new System.Drawing.Size(60, 13);
            this.fwInfoLabel.TabIndex = 2;
            this.fwInfoLabel.Text = "Image Info:";
            this.fwInfoLabel.Visible = false;
            // 
            // fwImageTextBox
            // 
            this.fwImageTextBox.AllowDrop = true;
            this.fwImageTextBox.Location = new System.Drawing.Point(14, 28);
            this.fwImageTextBox.Name = "fwImageTextBox";
            this.fwImageTextBox.Size = new System.Drawing.Size(167, 20);
            this.fwImageTextBox.TabIndex = 1;
            this.fwImageTextBox.TextChanged += new System.EventHandler(this.FwImageTextBoxTextChanged);
            this.fwImageTextBox.DragDrop += new System.Windows.Forms.DragEventHandler(this.FwImageDrop);
            this.fwImageTextBox.DragEnter += new System.Windows.Forms.DragEventHandler(this.FwImageDragEnter);
            // 
            // fwImageBrowseButton
            // 
            this.fwImageBrowseButton.Location = new System.Drawing.Point(187, 25);
            this.fwImageBrowseButton.Name = "fwImageBrowseButton";
            this.fwImageBrowseButton.Size = new System.Drawing.Size(75, 23);
            this.fwImageBrowseButton.TabIndex = 2;
            this.fwImageBrowseButton.Text = "Browse";
            this.fwImageBrowseButton.UseVisualStyleBackColor = true;
            this.fwImageBrowseButton.Click += new System.EventHandler(this.FwImageBrowse);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(99, 13);
            this.label1.TabIndex = 5;
            this.label1.Text = "Upgrade Image File";
            // 
            // resultBar
            // 
            this.resultBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.resultBar.BarBackColor = System.Drawing.Color.Empty;
            this.resultBar.BarForeColor = System.Drawing.Color.Empty;
            this.resultBar.GradientStyle = System.Drawing.Drawing2D.LinearGradientMode.Horizontal;
            this.resultBar.Location = new System.Drawing.Point(14, 83);
            this.resultBar.Name = "resultBar";
            this.resultBar.Size = new System.Drawing.Size(247, 37);
            this.resultBar.TabIndex = 6;
            // 
            // irBgWorker
            // 
            this.irBgWorker.WorkerReportsProgress = true;
            this.irBgWorker.WorkerSupportsCancellation = true;
            this.irBgWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.IrBgWorkerDoWork);
            this.irBgWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.IrBgWorkerProgressChanged);
            this.irBgWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.IrBgWorkerRunWorkerCompleted);
            // 
            // exitButton
            // 
            this.exitButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.exitButton.Location = new System.Drawing.Point(187, 25);
            this.exitButton.Name = "exitButton";
            this.exitButton.Size = new System.Drawing.Size(75, 23);
            this.exitButton.TabIndex = 7;
            this.exitButton.Text = "Close";
            this.exitButton.UseVisualStyleBackColor = true;
            this.exitButton.Click += new System.EventHandler(this.ExitButtonClick);
            // 
            // FirmwareUpgrade
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.exitButton;
            this.ClientSize = new System.Drawing.Size(271, 127);
            this.Controls.Add(this.fwUpgradeButton);
            this.Controls.Add(this.resultBar);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.fwUpgradeCancelButton);
            this.Controls.Add(this.fwImageTextBox);
            this.Controls.Add(this.fwInfoLabel);
            this.Controls.Add(this.fwImageBrowseButton);
            this.Controls.Add(this.exitButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FirmwareUpgrade";
            this.Text = "Firmware Upgrade";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormClosingEvent);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
