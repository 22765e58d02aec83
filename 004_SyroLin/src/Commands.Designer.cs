namespace SyroLin
{
	partial class Commands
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Commands));
			this.resultBar = new DALRERIX.Controls.ProgressBarLabel();
			this.irBgWorker = new System.ComponentModel.BackgroundWorker();
			this.exitButton = new System.Windows.Forms.Button();
			this.browseButton = new System.Windows.Forms.Button();
			this.fileTextBox = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.commandComboBox = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.sendCommandButton = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.memLengthNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.memAddressNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.writeButton = new System.Windows.Forms.Button();
			this.readButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.sensorNumNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.label5 = new System.Windows.Forms.Label();
			this.IRCommandResponse = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.memLengthNumericUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.memAddressNumericUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.sensorNumNumericUpDown)).BeginInit();
			this.SuspendLayout();
			// 
			// resultBar
			// 
			this.resultBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.resultBar.BarBackColor = System.Drawing.Color.Empty;
			this.resultBar.BarForeColor = System.Drawing.Color.Empty;
			this.resultBar.GradientStyle = System.Drawing.Drawing2D.LinearGradientMode.Horizontal;
			this.resultBar.Location = new System.Drawing.Point(12, 457);
			this.resultBar.Name = "resultBar";
			this.resultBar.Size = new System.Drawing.Size(289, 37);
			this.resultBar.TabIndex = 0;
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
			this.exitButton.Location = new System.Drawing.Point(203, 47);
			this.exitButton.Name = "exitButton";
			this.exitButton.Size = new System.Drawing.Size(75, 23);
			this.exitButton.TabIndex = 7;
			this.exitButton.Text = "Close";
			this.exitButton.UseVisualStyleBackColor = true;
			this.exitButton.Click += new System.EventHandler(this.ExitButtonClick);
			// 
			// browseButton
			// 
			this.browseButton.Location = new System.Drawing.Point(175, 105);
			this.browseButton.Name = "browseButton";
			this.browseButton.Size = new System.Drawing.Size(75, 23);
			this.browseButton.TabIndex = 3;
			this.browseButton.Text = "Browse";
			this.browseButton.UseVisualStyleBackColor = true;
			this.browseButton.Click += new System.EventHandler(this.BrowseClick);
			// 
			// fileTextBox
			// 
			this.fileTextBox.Location = new System.Drawing.Point(6, 108);
			this.fileTextBox.Name = "fileTextBox";
			this.fileTextBox.Size = new System.Drawing.Size(167, 20);
			this.fileTextBox.TabIndex = 2;
			this.fileTextBox.TextChanged += new System.EventHandler(this.FileTextBoxTextChanged);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(4, 89);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(55, 13);
			this.label1.TabIndex = 5;
			this.label1.Text = "Binary File";
			// 
			// commandComboBox
			// 
			this.commandComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.commandComboBox.FormattingEnabled = true;
			this.commandComboBox.Location = new System.Drawing.Point(68, 12);
			this.commandComboBox.Name = "commandComboBox";
			this.commandComboBox.Size = new System.Drawing.Size(121, 21);
			this.commandComboBox.TabIndex = 1;
			this.commandComboBox.SelectedIndexChanged += new System.EventHandler(this.CommandComboBoxSelectedIndexChanged);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(9, 15);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(54, 13);
			this.label2.TabIndex = 10;
			this.label2.Text = "Command";
			// 
			// sendCommandButton
			// 
			this.sendCommandButton.Location = new System.Drawing.Point(199, 10);
			this.sendCommandButton.Name = "sendCommandButton";
			this.sendCommandButton.Size = new System.Drawing.Size(97, 23);
			this.sendCommandButton.TabIndex = 2;
			this.sendCommandButton.Text = "Send Command";
			this.sendCommandButton.UseVisualStyleBackColor = true;
			this.sendCommandButton.Click += new System.EventHandler(this.SendCommandButtonClick);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.label4);
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Controls.Add(this.memLengthNumericUpDown);
			this.groupBox1.Controls.Add(this.memAddressNumericUpDown);
			this.groupBox1.Controls.Add(this.writeButton);
			this.groupBox1.Controls.Add(this.readButton);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.cancelButton);
			this.groupBox1.Controls.Add(this.browseButton);
			this.groupBox1.Controls.Add(this.fileTextBox);
			this.groupBox1.Controls.Add(this.exitButton);
			this.groupBox1.Location = new System.Drawing.Point(12, 279);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(284, 163);
			this.groupBox1.TabIndex = 4;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Memory Transfer";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(11, 51);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(40, 13);
			this.label4.TabIndex = 11;
			this.label4.Text = "Length";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(11, 25);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(96, 13);
			this.label3.TabIndex = 11;
			this.label3.Text = "Start Address (hex)";
			// 
			// memLengthNumericUpDown
			// 
			this.memLengthNumericUpDown.Location = new System.Drawing.Point(113, 49);
			this.memLengthNumericUpDown.Maximum = new decimal(new int[] {
            -1,
            0,
            0,
            0});
			this.memLengthNumericUpDown.Name = "memLengthNumericUpDown";
			this.memLengthNumericUpDown.Size = new System.Drawing.Size(76, 20);
			this.memLengthNumericUpDown.TabIndex = 1;
			// 
			// memAddressNumericUpDown
			// 
			this.memAddressNumericUpDown.Hexadecimal = true;
			this.memAddressNumericUpDown.Location = new System.Drawing.Point(113, 23);
			this.memAddressNumericUpDown.Maximum = new decimal(new int[] {
            -1,
            0,
            0,
            0});
			this.memAddressNumericUpDown.Name = "memAddressNumericUpDown";
			this.memAddressNumericUpDown.Size = new System.Drawing.Size(76, 20);
			this.memAddressNumericUpDown.TabIndex = 0;
			// 
			// writeButton
			// 
			this.writeButton.Location = new System.Drawing.Point(87, 134);
			this.writeButton.Name = "writeButton";
			this.writeButton.Size = new System.Drawing.Size(75, 23);
			this.writeButton.TabIndex = 5;
			this.writeButton.Text = "Write";
			this.writeButton.UseVisualStyleBackColor = true;
			this.writeButton.Click += new System.EventHandler(this.WriteButtonClick);
			// 
			// readButton
			// 
			this.readButton.Location = new System.Drawing.Point(5, 134);
			this.readButton.Name = "readButton";
			this.readButton.Size = new System.Drawing.Size(75, 23);
			this.readButton.TabIndex = 4;
			this.readButton.Text = "Read";
			this.readButton.UseVisualStyleBackColor = true;
			this.readButton.Click += new System.EventHandler(this.ReadButtonClick);
			// 
			// cancelButton
			// 
			this.cancelButton.Location = new System.Drawing.Point(176, 134);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 6;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.UseVisualStyleBackColor = true;
			this.cancelButton.Click += new System.EventHandler(this.CancelButtonClick);
			// 
			// sensorNumNumericUpDown
			// 
			this.sensorNumNumericUpDown.Enabled = false;
			this.sensorNumNumericUpDown.Location = new System.Drawing.Point(69, 39);
			this.sensorNumNumericUpDown.Maximum = new decimal(new int[] {
            15,
            0,
            0,
            0});
			this.sensorNumNumericUpDown.Name = "sensorNumNumericUpDown";
			this.sensorNumNumericUpDown.Size = new System.Drawing.Size(120, 20);
			this.sensorNumNumericUpDown.TabIndex = 3;
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(9, 41);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(40, 13);
			this.label5.TabIndex = 14;
			this.label5.Text = "Sensor";
			// 
			// IRCommandResponse
			// 
			this.IRCommandResponse.Location = new System.Drawing.Point(12, 86);
			this.IRCommandResponse.Multiline = true;
			this.IRCommandResponse.Name = "IRCommandResponse";
			this.IRCommandResponse.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.IRCommandResponse.Size = new System.Drawing.Size(284, 187);
			this.IRCommandResponse.TabIndex = 15;
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(9, 70);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(55, 13);
			this.label6.TabIndex = 16;
			this.label6.Text = "Response";
			// 
			// Commands
			// 
			this.AcceptButton = this.sendCommandButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Azure;
			this.CancelButton = this.exitButton;
			this.ClientSize = new System.Drawing.Size(309, 506);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.IRCommandResponse);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.sensorNumNumericUpDown);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.sendCommandButton);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.commandComboBox);
			this.Controls.Add(this.resultBar);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new System.Drawing.Size(325, 545);
			this.Name = "Commands";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.Text = "IR Commands";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormClosingEvent);
			this.Shown += new System.EventHandler(this.FormShown);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.memLengthNumericUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.memAddressNumericUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.sensorNumNumericUpDown)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private DALRERIX.Controls.ProgressBarLabel resultBar;
		private System.ComponentModel.BackgroundWorker irBgWorker;
		private System.Windows.Forms.Button exitButton;
		private System.Windows.Forms.Button browseButton;
		private System.Windows.Forms.TextBox fileTextBox;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox commandComboBox;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button sendCommandButton;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.NumericUpDown memLengthNumericUpDown;
		private System.Windows.Forms.NumericUpDown memAddressNumericUpDown;
		private System.Windows.Forms.Button writeButton;
		private System.Windows.Forms.Button readButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.ToolTip toolTip;
		private System.Windows.Forms.NumericUpDown sensorNumNumericUpDown;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox IRCommandResponse;
		private System.Windows.Forms.Label label6;
	}
}
