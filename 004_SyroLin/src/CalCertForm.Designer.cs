namespace SyroLin
{
    partial class CalCertForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CalCertForm));
            this.label1 = new System.Windows.Forms.Label();
            this.gasLotNumberTextBox = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.preparedByTextBox = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.certBrowseButton = new System.Windows.Forms.Button();
            this.certDestTextBox = new System.Windows.Forms.TextBox();
            this.certGenButton = new System.Windows.Forms.Button();
            this.calCertResultBar = new DALRERIX.Controls.ProgressBarLabel();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.certCancelButton = new System.Windows.Forms.Button();
            this.certIRBgWorker = new System.ComponentModel.BackgroundWorker();
            this.certLogParseBgWorker = new System.ComponentModel.BackgroundWorker();
            this.label4 = new System.Windows.Forms.Label();
            this.companyNameTextBox = new System.Windows.Forms.TextBox();
            this.caLabel = new System.Windows.Forms.Label();
            this.companyAddressTextBox = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.companyPhoneTextBox = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.dt_GasProduction = new System.Windows.Forms.DateTimePicker();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 16);
            this.label1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(87, 26);
            this.label1.TabIndex = 0;
            this.label1.Text = "Please enter the\r\nGas Lot Number:";
            // 
            // gasLotNumberTextBox
            // 
            this.gasLotNumberTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gasLotNumberTextBox.Location = new System.Drawing.Point(124, 24);
            this.gasLotNumberTextBox.Margin = new System.Windows.Forms.Padding(2);
            this.gasLotNumberTextBox.Name = "gasLotNumberTextBox";
            this.gasLotNumberTextBox.Size = new System.Drawing.Size(252, 20);
            this.gasLotNumberTextBox.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(7, 106);
            this.label2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(87, 26);
            this.label2.TabIndex = 2;
            this.label2.Text = "Who is preparing\r\nthis Certificate?";
            // 
            // preparedByTextBox
            // 
            this.preparedByTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.preparedByTextBox.Location = new System.Drawing.Point(122, 115);
            this.preparedByTextBox.Margin = new System.Windows.Forms.Padding(2);
            this.preparedByTextBox.MaxLength = 20;
            this.preparedByTextBox.Name = "preparedByTextBox";
            this.preparedByTextBox.Size = new System.Drawing.Size(252, 20);
            this.preparedByTextBox.TabIndex = 2;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(197, 352);
            this.label3.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(92, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "Destination Folder";
            // 
            // certBrowseButton
            // 
            this.certBrowseButton.Location = new System.Drawing.Point(41, 375);
            this.certBrowseButton.Margin = new System.Windows.Forms.Padding(2);
            this.certBrowseButton.Name = "certBrowseButton";
            this.certBrowseButton.Size = new System.Drawing.Size(56, 24);
            this.certBrowseButton.TabIndex = 6;
            this.certBrowseButton.Text = "Browse";
            this.certBrowseButton.UseVisualStyleBackColor = true;
            this.certBrowseButton.Click += new System.EventHandler(this.CertDestBrowse);
            // 
            // certDestTextBox
            // 
            this.certDestTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.certDestTextBox.Location = new System.Drawing.Point(125, 378);
            this.certDestTextBox.Margin = new System.Windows.Forms.Padding(2);
            this.certDestTextBox.Name = "certDestTextBox";
            this.certDestTextBox.Size = new System.Drawing.Size(252, 20);
            this.certDestTextBox.TabIndex = 7;
            // 
            // certGenButton
            // 
            this.certGenButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.certGenButton.Location = new System.Drawing.Point(89, 424);
            this.certGenButton.Margin = new System.Windows.Forms.Padding(2);
            this.certGenButton.MinimumSize = new System.Drawing.Size(129, 0);
            this.certGenButton.Name = "certGenButton";
            this.certGenButton.Size = new System.Drawing.Size(217, 25);
            this.certGenButton.TabIndex = 8;
            this.certGenButton.Text = "Generate Certificate";
            this.certGenButton.UseVisualStyleBackColor = true;
            this.certGenButton.Click += new System.EventHandler(this.CertGenButtonClick);
            // 
            // calCertResultBar
            // 
            this.calCertResultBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.calCertResultBar.BarBackColor = System.Drawing.Color.Empty;
            this.calCertResultBar.BarForeColor = System.Drawing.Color.Empty;
            this.calCertResultBar.GradientStyle = System.Drawing.Drawing2D.LinearGradientMode.Horizontal;
            this.calCertResultBar.Location = new System.Drawing.Point(12, 462);
            this.calCertResultBar.Margin = new System.Windows.Forms.Padding(2);
            this.calCertResultBar.Name = "calCertResultBar";
            this.calCertResultBar.Size = new System.Drawing.Size(364, 34);
            this.calCertResultBar.TabIndex = 8;
            // 
            // certCancelButton
            // 
            this.certCancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.certCancelButton.Location = new System.Drawing.Point(89, 424);
            this.certCancelButton.Margin = new System.Windows.Forms.Padding(2);
            this.certCancelButton.Name = "certCancelButton";
            this.certCancelButton.Size = new System.Drawing.Size(211, 25);
            this.certCancelButton.TabIndex = 9;
            this.certCancelButton.Text = "Cancel";
            this.certCancelButton.UseVisualStyleBackColor = true;
            this.certCancelButton.Click += new System.EventHandler(this.CertCancelButtonClick);
            // 
            // certIRBgWorker
            // 
            this.certIRBgWorker.WorkerReportsProgress = true;
            this.certIRBgWorker.WorkerSupportsCancellation = true;
            this.certIRBgWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.CertIrBgWorkerDoWork);
            this.certIRBgWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.CertIrBgWorkerProgressChanged);
            this.certIRBgWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.CertIrBgWorkerRunWorkerCompleted);
            // 
            // certLogParseBgWorker
            // 
            this.certLogParseBgWorker.WorkerReportsProgress = true;
            this.certLogParseBgWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.CertLogParseBgWorkerDoWork);
            this.certLogParseBgWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.CertLogParseBgWorkerProgressChanged);
            this.certLogParseBgWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.CertLogParseBgWorkerCompleted);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(7, 158);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(82, 13);
            this.label4.TabIndex = 10;
            this.label4.Text = "Company Name";
            // 
            // companyNameTextBox
            // 
            this.companyNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.companyNameTextBox.Location = new System.Drawing.Point(122, 155);
            this.companyNameTextBox.Name = "companyNameTextBox";
            this.companyNameTextBox.Size = new System.Drawing.Size(252, 20);
            this.companyNameTextBox.TabIndex = 3;
            // 
            // caLabel
            // 
            this.caLabel.AutoSize = true;
            this.caLabel.Location = new System.Drawing.Point(7, 195);
            this.caLabel.Name = "caLabel";
            this.caLabel.Size = new System.Drawing.Size(92, 13);
            this.caLabel.TabIndex = 12;
            this.caLabel.Text = "Company Address";
            // 
            // companyAddressTextBox
            // 
            this.companyAddressTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.companyAddressTextBox.Location = new System.Drawing.Point(122, 192);
            this.companyAddressTextBox.Multiline = true;
            this.companyAddressTextBox.Name = "companyAddressTextBox";
            this.companyAddressTextBox.Size = new System.Drawing.Size(252, 84);
            this.companyAddressTextBox.TabIndex = 4;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(7, 297);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(78, 13);
            this.label5.TabIndex = 14;
            this.label5.Text = "Phone Number";
            // 
            // companyPhoneTextBox
            // 
            this.companyPhoneTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.companyPhoneTextBox.Location = new System.Drawing.Point(122, 294);
            this.companyPhoneTextBox.Name = "companyPhoneTextBox";
            this.companyPhoneTextBox.Size = new System.Drawing.Size(252, 20);
            this.companyPhoneTextBox.TabIndex = 5;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(7, 61);
            this.label6.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(109, 26);
            this.label6.TabIndex = 15;
            this.label6.Text = "Please enter the\r\nGas Production Date:";
            // 
            // dt_GasProduction
            // 
            this.dt_GasProduction.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dt_GasProduction.Location = new System.Drawing.Point(124, 67);
            this.dt_GasProduction.Name = "dt_GasProduction";
            this.dt_GasProduction.Size = new System.Drawing.Size(117, 20);
            this.dt_GasProduction.TabIndex = 16;
            // 
            // CalCertForm
            //             
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Azure;
            this.ClientSize = new System.Drawing.Size(394, 511);
            this.Controls.Add(this.dt_GasProduction);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.companyPhoneTextBox);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.companyAddressTextBox);
            this.Controls.Add(this.caLabel);
            this.Controls.Add(this.companyNameTextBox);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.calCertResultBar);
            this.Controls.Add(this.certDestTextBox);
            this.Controls.Add(this.certBrowseButton);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.preparedByTextBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.gasLotNumberTextBox);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.certGenButton);
            this.Controls.Add(this.certCancelButton);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MinimumSize = new System.Drawing.Size(410, 550);
            this.Name = "CalCertForm";
            this.Text = "Calibration Certificate";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormClosingEvent);
            this.VisibleChanged += new System.EventHandler(this.CalCertDownloadShown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox gasLotNumberTextBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox preparedByTextBox;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button certBrowseButton;
        private System.Windows.Forms.TextBox certDestTextBox;
        private System.Windows.Forms.Button certGenButton;
        private DALRERIX.Controls.ProgressBarLabel calCertResultBar;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.Button certCancelButton;
        private System.ComponentModel.BackgroundWorker certIRBgWorker;
        private System.ComponentModel.BackgroundWorker certLogParseBgWorker;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox companyNameTextBox;
        private System.Windows.Forms.Label caLabel;
        private System.Windows.Forms.TextBox companyAddressTextBox;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox companyPhoneTextBox;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.DateTimePicker dt_GasProduction;
    }
}
