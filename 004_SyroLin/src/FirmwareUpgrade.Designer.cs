namespace SyroLin
{
    partial class FirmwareUpgrade
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            this.fwImageTextBox = new System.Windows.Forms.TextBox();
            this.fwImageBrowseButton = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.resultBar = new DALRERIX.Controls.ProgressBarLabel();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.irBgWorker = new System.ComponentModel.BackgroundWorker();
            this.exitButton = new System.Windows.Forms.Button();
            this.text_FwInfo = new System.Windows.Forms.TextBox();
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
            this.resultBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.resultBar.BarBackColor = System.Drawing.Color.Empty;
            this.resultBar.BarForeColor = System.Drawing.Color.Empty;
            this.resultBar.GradientStyle = System.Drawing.Drawing2D.LinearGradientMode.Horizontal;
            this.resultBar.Location = new System.Drawing.Point(12, 100);
            this.resultBar.Name = "resultBar";
            this.resultBar.Size = new System.Drawing.Size(248, 37);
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
            // text_FwInfo
            // 
            this.text_FwInfo.Location = new System.Drawing.Point(14, 58);
            this.text_FwInfo.Multiline = true;
            this.text_FwInfo.Name = "text_FwInfo";
            this.text_FwInfo.Size = new System.Drawing.Size(167, 20);
            this.text_FwInfo.TabIndex = 8;
            // 
            // FirmwareUpgrade
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Azure;
            this.CancelButton = this.exitButton;
            this.ClientSize = new System.Drawing.Size(272, 149);
            this.Controls.Add(this.text_FwInfo);
            this.Controls.Add(this.fwUpgradeButton);
            this.Controls.Add(this.resultBar);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.fwUpgradeCancelButton);
            this.Controls.Add(this.fwImageTextBox);
            this.Controls.Add(this.fwImageBrowseButton);
            this.Controls.Add(this.exitButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(292, 192);
            this.Name = "FirmwareUpgrade";
            this.Text = "Firmware Upgrade";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormClosingEvent);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button fwUpgradeCancelButton;
        private System.Windows.Forms.Button fwUpgradeButton;
        private System.Windows.Forms.TextBox fwImageTextBox;
        private System.Windows.Forms.Button fwImageBrowseButton;
        private System.Windows.Forms.Label label1;
        private DALRERIX.Controls.ProgressBarLabel resultBar;
        private System.Windows.Forms.ToolTip toolTip;
        private System.ComponentModel.BackgroundWorker irBgWorker;
        private System.Windows.Forms.Button exitButton;
        private System.Windows.Forms.TextBox text_FwInfo;
    }
}
