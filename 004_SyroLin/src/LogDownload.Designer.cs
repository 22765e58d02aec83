namespace SyroLin
{
	partial class LogDownload
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LogDownload));
			this.cancelButton = new System.Windows.Forms.Button();
			this.resultBar = new DALRERIX.Controls.ProgressBarLabel();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.logSelection = new System.Windows.Forms.ComboBox();
			this.irBgWorker = new System.ComponentModel.BackgroundWorker();
			this.exitButton = new System.Windows.Forms.Button();
			this.downloadButton = new System.Windows.Forms.Button();
			this.browseButton = new System.Windows.Forms.Button();
			this.destinationTextBox = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.openCheckBox = new System.Windows.Forms.CheckBox();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panel3 = new System.Windows.Forms.Panel();
			this.convertPanel = new System.Windows.Forms.Panel();
			this.logConvertTextBox = new System.Windows.Forms.TextBox();
			this.readConfigButton = new System.Windows.Forms.Button();
			this.convertButton = new System.Windows.Forms.Button();
			this.logConvertBrowseButton = new System.Windows.Forms.Button();
			this.logParseBgWorker = new System.ComponentModel.BackgroundWorker();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panel3.SuspendLayout();
			this.convertPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// cancelButton
			// 
			this.cancelButton.Location = new System.Drawing.Point(184, 26);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 4;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.UseVisualStyleBackColor = true;
			this.cancelButton.Visible = false;
			this.cancelButton.Click += new System.EventHandler(this.CancelButtonClick);
			// 
			// resultBar
			// 
			this.resultBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.resultBar.BarBackColor = System.Drawing.Color.Empty;
			this.resultBar.BarForeColor = System.Drawing.Color.Empty;
			this.resultBar.GradientStyle = System.Drawing.Drawing2D.LinearGradientMode.Horizontal;
			this.resultBar.Location = new System.Drawing.Point(15, 6);
			this.resultBar.Name = "resultBar";
			this.resultBar.Size = new System.Drawing.Size(252, 37);
			this.resultBar.TabIndex = 6;
			// 
			// logSelection
			// 
			this.logSelection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.logSelection.FormattingEnabled = true;
			this.logSelection.Items.AddRange(new object[] {
			"Event Logs Only",
			"Events + Partial Data Log",
			"Events + New Data Logs only",
			"Full Logs"});
			this.logSelection.Location = new System.Drawing.Point(15, 26);
			this.logSelection.Name = "logSelection";
			this.logSelection.Size = new System.Drawing.Size(168, 21);
			this.logSelection.TabIndex = 6;
			this.toolTip.SetToolTip(this.logSelection, "Select which logs to download\r\n(Not applicable for SGC detectors)");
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
			this.exitButton.Location = new System.Drawing.Point(183, 25);
			this.exitButton.Name = "exitButton";
			this.exitButton.Size = new System.Drawing.Size(75, 23);
			this.exitButton.TabIndex = 7;
			this.exitButton.Text = "Close";
			this.exitButton.UseVisualStyleBackColor = true;
			this.exitButton.Click += new System.EventHandler(this.ExitButtonClick);
			// 
			// downloadButton
			// 
			this.downloadButton.Enabled = false;
			this.downloadButton.Location = new System.Drawing.Point(184, 26);
			this.downloadButton.Name = "downloadButton";
			this.downloadButton.Size = new System.Drawing.Size(75, 23);
			this.downloadButton.TabIndex = 5;
			this.downloadButton.Text = "Download";
			this.downloadButton.UseVisualStyleBackColor = true;
			this.downloadButton.Click += new System.EventHandler(this.DownloadButtonClick);
			// 
			// browseButton
			// 
			this.browseButton.Location = new System.Drawing.Point(184, 26);
			this.browseButton.Name = "browseButton";
			this.browseButton.Size = new System.Drawing.Size(75, 23);
			this.browseButton.TabIndex = 2;
			this.browseButton.Text = "Browse";
			this.browseButton.UseVisualStyleBackColor = true;
			this.browseButton.Click += new System.EventHandler(this.Browse);
			// 
			// destinationTextBox
			// 
			this.destinationTextBox.Location = new System.Drawing.Point(15, 28);
			this.destinationTextBox.Name = "destinationTextBox";
			this.destinationTextBox.Size = new System.Drawing.Size(168, 20);
			this.destinationTextBox.TabIndex = 1;
			this.destinationTextBox.TextChanged += new System.EventHandler(this.LogDestinationTextChanged);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 9);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(92, 13);
			this.label1.TabIndex = 5;
			this.label1.Text = "Destination Folder";
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.openCheckBox);
			this.panel1.Controls.Add(this.logSelection);
			this.panel1.Controls.Add(this.downloadButton);
			this.panel1.Controls.Add(this.cancelButton);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 54);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(280, 53);
			this.panel1.TabIndex = 3;
			// 
			// openCheckBox
			// 
			this.openCheckBox.AutoSize = true;
			this.openCheckBox.Location = new System.Drawing.Point(15, 6);
			this.openCheckBox.Name = "openCheckBox";
			this.openCheckBox.Size = new System.Drawing.Size(147, 17);
			this.openCheckBox.TabIndex = 7;
			this.openCheckBox.Text = "Open File After Download";
			this.openCheckBox.UseVisualStyleBackColor = true;
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.label1);
			this.panel2.Controls.Add(this.destinationTextBox);
			this.panel2.Controls.Add(this.browseButton);
			this.panel2.Controls.Add(this.exitButton);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel2.Location = new System.Drawing.Point(0, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(280, 54);
			this.panel2.TabIndex = 8;
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.resultBar);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel3.Location = new System.Drawing.Point(0, 207);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(280, 50);
			this.panel3.TabIndex = 9;
			// 
			// convertPanel
			// 
			this.convertPanel.Controls.Add(this.logConvertTextBox);
			this.convertPanel.Controls.Add(this.readConfigButton);
			this.convertPanel.Controls.Add(this.convertButton);
			this.convertPanel.Controls.Add(this.logConvertBrowseButton);
			this.convertPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.convertPanel.Location = new System.Drawing.Point(0, 107);
			this.convertPanel.Name = "convertPanel";
			this.convertPanel.Size = new System.Drawing.Size(280, 100);
			this.convertPanel.TabIndex = 10;
			// 
			// logConvertTextBox
			// 
			this.logConvertTextBox.AllowDrop = true;
			this.logConvertTextBox.Location = new System.Drawing.Point(15, 3);
			this.logConvertTextBox.Name = "logConvertTextBox";
			this.logConvertTextBox.Size = new System.Drawing.Size(168, 20);
			this.logConvertTextBox.TabIndex = 1;
			this.logConvertTextBox.TextChanged += new System.EventHandler(this.LogConvertTextBoxTextChanged);
			this.logConvertTextBox.DragDrop += new System.Windows.Forms.DragEventHandler(this.LogConvertTextBoxDragDrop);
			this.logConvertTextBox.DragEnter += new System.Windows.Forms.DragEventHandler(this.LogConvertTextBoxDragEnter);
			// 
			// readConfigButton
			// 
			this.readConfigButton.Enabled = false;
			this.readConfigButton.Location = new System.Drawing.Point(103, 26);
			this.readConfigButton.Name = "readConfigButton";
			this.readConfigButton.Size = new System.Drawing.Size(75, 23);
			this.readConfigButton.TabIndex = 2;
			this.readConfigButton.Text = "Read Config";
			this.readConfigButton.UseVisualStyleBackColor = true;
			this.readConfigButton.Click += new System.EventHandler(this.ReadConfigButtonClick);
			// 
			// convertButton
			// 
			this.convertButton.Enabled = false;
			this.convertButton.Location = new System.Drawing.Point(184, 26);
			this.convertButton.Name = "convertButton";
			this.convertButton.Size = new System.Drawing.Size(75, 23);
			this.convertButton.TabIndex = 2;
			this.convertButton.Text = "Re-Parse";
			this.convertButton.UseVisualStyleBackColor = true;
			this.convertButton.Click += new System.EventHandler(this.ConvertButtonClick);
			// 
			// logConvertBrowseButton
			// 
			this.logConvertBrowseButton.Location = new System.Drawing.Point(184, 1);
			this.logConvertBrowseButton.Name = "logConvertBrowseButton";
			this.logConvertBrowseButton.Size = new System.Drawing.Size(75, 23);
			this.logConvertBrowseButton.TabIndex = 2;
			this.logConvertBrowseButton.Text = "Browse";
			this.logConvertBrowseButton.UseVisualStyleBackColor = true;
			this.logConvertBrowseButton.Click += new System.EventHandler(this.ConvertBrowse);
			// 
			// logParseBgWorker
			// 
			this.logParseBgWorker.WorkerReportsProgress = true;
			this.logParseBgWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.LogParseBgWorkerDoWork);
			this.logParseBgWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.LogParseBgWorkerProgressChanged);
			this.logParseBgWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.LogParseBgWorkerCompleted);
			// 
			// LogDownload
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Honeydew;
			this.CancelButton = this.exitButton;
			this.ClientSize = new System.Drawing.Size(280, 257);
			this.Controls.Add(this.convertPanel);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.panel3);
			this.Controls.Add(this.panel2);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximumSize = new System.Drawing.Size(300, 300);
			this.MinimumSize = new System.Drawing.Size(296, 296);
			this.Name = "LogDownload";
			this.RightToLeftLayout = true;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.Text = "Download Logs";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormClosingEvent);
			this.Load += new System.EventHandler(this.LogDownloadLoad);
			this.VisibleChanged += new System.EventHandler(this.LogDownloadShown);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.panel2.ResumeLayout(false);
			this.panel2.PerformLayout();
			this.panel3.ResumeLayout(false);
			this.convertPanel.ResumeLayout(false);
			this.convertPanel.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.Button cancelButton;
		private DALRERIX.Controls.ProgressBarLabel resultBar;
		private System.Windows.Forms.ToolTip toolTip;
		private System.ComponentModel.BackgroundWorker irBgWorker;
		private System.Windows.Forms.Button exitButton;
		private System.Windows.Forms.Button downloadButton;
		private System.Windows.Forms.Button browseButton;
		private System.Windows.Forms.TextBox destinationTextBox;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.ComboBox logSelection;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Panel convertPanel;
		private System.Windows.Forms.TextBox logConvertTextBox;
		private System.Windows.Forms.Button convertButton;
		private System.Windows.Forms.Button logConvertBrowseButton;
		private System.Windows.Forms.CheckBox openCheckBox;
		private System.Windows.Forms.Button readConfigButton;
		private System.ComponentModel.BackgroundWorker logParseBgWorker;
	}
}
