namespace SyroLin
{
    partial class Calibrate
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Calibrate));
            this.actionCancelButton = new System.Windows.Forms.Button();
            this.calibrateButton = new System.Windows.Forms.Button();
            this.resultBar = new DALRERIX.Controls.ProgressBarLabel();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.advancedGasLabelLel = new System.Windows.Forms.Label();
            this.advancedGasLabelO2 = new System.Windows.Forms.Label();
            this.advancedGasLabelCo = new System.Windows.Forms.Label();
            this.advancedGasLabelH2s = new System.Windows.Forms.Label();
            this.irBgWorker = new System.ComponentModel.BackgroundWorker();
            this.exitButton = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.calGasH2s = new DALRERIX.Controls.NumericUpDownSel();
            this.calGasCo = new DALRERIX.Controls.NumericUpDownSel();
            this.calGasO2 = new DALRERIX.Controls.NumericUpDownSel();
            this.calGasLel = new DALRERIX.Controls.NumericUpDownSel();
            this.status0 = new System.Windows.Forms.Label();
            this.status1 = new System.Windows.Forms.Label();
            this.status2 = new System.Windows.Forms.Label();
            this.status3 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.calGasH2s)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.calGasCo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.calGasO2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.calGasLel)).BeginInit();
            this.SuspendLayout();
            // 
            // actionCancelButton
            // 
            this.actionCancelButton.Location = new System.Drawing.Point(300, 22);
            this.actionCancelButton.Name = "actionCancelButton";
            this.actionCancelButton.Size = new System.Drawing.Size(75, 23);
            this.actionCancelButton.TabIndex = 4;
            this.actionCancelButton.Text = "Cancel";
            this.actionCancelButton.UseVisualStyleBackColor = true;
            this.actionCancelButton.Visible = false;
            this.actionCancelButton.Click += new System.EventHandler(this.CancelButtonClick);
            // 
            // calibrateButton
            // 
            this.calibrateButton.Enabled = false;
            this.calibrateButton.Location = new System.Drawing.Point(300, 22);
            this.calibrateButton.Name = "calibrateButton";
            this.calibrateButton.Size = new System.Drawing.Size(75, 23);
            this.calibrateButton.TabIndex = 4;
            this.calibrateButton.Text = "Calibrate";
            this.calibrateButton.UseVisualStyleBackColor = true;
            this.calibrateButton.Click += new System.EventHandler(this.CalibrationButtonClick);
            // 
            // resultBar
            // 
            this.resultBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.resultBar.BarBackColor = System.Drawing.Color.Empty;
            this.resultBar.BarForeColor = System.Drawing.Color.Empty;
            this.resultBar.GradientStyle = System.Drawing.Drawing2D.LinearGradientMode.Horizontal;
            this.resultBar.Location = new System.Drawing.Point(12, 77);
            this.resultBar.Name = "resultBar";
            this.resultBar.Size = new System.Drawing.Size(356, 37);
            this.resultBar.TabIndex = 6;
            // 
            // advancedGasLabelLel
            // 
            this.advancedGasLabelLel.AutoSize = true;
            this.advancedGasLabelLel.Location = new System.Drawing.Point(233, 9);
            this.advancedGasLabelLel.Name = "advancedGasLabelLel";
            this.advancedGasLabelLel.Size = new System.Drawing.Size(26, 13);
            this.advancedGasLabelLel.TabIndex = 53;
            this.advancedGasLabelLel.Text = "LEL";
            this.toolTip.SetToolTip(this.advancedGasLabelLel, "Combustible");
            // 
            // advancedGasLabelO2
            // 
            this.advancedGasLabelO2.AutoSize = true;
            this.advancedGasLabelO2.Location = new System.Drawing.Point(169, 9);
            this.advancedGasLabelO2.Name = "advancedGasLabelO2";
            this.advancedGasLabelO2.Size = new System.Drawing.Size(21, 13);
            this.advancedGasLabelO2.TabIndex = 54;
            this.advancedGasLabelO2.Text = "O2";
            this.toolTip.SetToolTip(this.advancedGasLabelO2, "Oxygen");
            // 
            // advancedGasLabelCo
            // 
            this.advancedGasLabelCo.AutoSize = true;
            this.advancedGasLabelCo.Location = new System.Drawing.Point(105, 9);
            this.advancedGasLabelCo.Name = "advancedGasLabelCo";
            this.advancedGasLabelCo.Size = new System.Drawing.Size(22, 13);
            this.advancedGasLabelCo.TabIndex = 51;
            this.advancedGasLabelCo.Text = "CO";
            this.toolTip.SetToolTip(this.advancedGasLabelCo, "Carbon Monoxide");
            // 
            // advancedGasLabelH2s
            // 
            this.advancedGasLabelH2s.AutoSize = true;
            this.advancedGasLabelH2s.Location = new System.Drawing.Point(41, 9);
            this.advancedGasLabelH2s.Name = "advancedGasLabelH2s";
            this.advancedGasLabelH2s.Size = new System.Drawing.Size(28, 13);
            this.advancedGasLabelH2s.TabIndex = 52;
            this.advancedGasLabelH2s.Text = "H2S";
            this.toolTip.SetToolTip(this.advancedGasLabelH2s, "Hydrogen Sulfide");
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
            this.exitButton.Location = new System.Drawing.Point(300, 22);
            this.exitButton.Name = "exitButton";
            this.exitButton.Size = new System.Drawing.Size(75, 23);
            this.exitButton.TabIndex = 7;
            this.exitButton.Text = "Close";
            this.exitButton.UseVisualStyleBackColor = true;
            this.exitButton.Click += new System.EventHandler(this.ExitButtonClick);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(11, 27);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(26, 13);
            this.label1.TabIndex = 8;
            this.label1.Text = "Gas";
            // 
            // calGasH2s
            // 
            this.calGasH2s.DecimalPlaces = 1;
            this.calGasH2s.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.calGasH2s.Location = new System.Drawing.Point(44, 25);
            this.calGasH2s.Maximum = new decimal(new int[] {
            75,
            0,
            0,
            0});
            this.calGasH2s.Name = "calGasH2s";
            this.calGasH2s.Size = new System.Drawing.Size(58, 20);
            this.calGasH2s.TabIndex = 0;
            this.calGasH2s.Value = new decimal(new int[] {
            25,
            0,
            0,
            0});
            // 
            // calGasCo
            // 
            this.calGasCo.Location = new System.Drawing.Point(108, 25);
            this.calGasCo.Maximum = new decimal(new int[] {
            400,
            0,
            0,
            0});
            this.calGasCo.Name = "calGasCo";
            this.calGasCo.Size = new System.Drawing.Size(58, 20);
            this.calGasCo.TabIndex = 1;
            this.calGasCo.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // calGasO2
            // 
            this.calGasO2.DecimalPlaces = 1;
            this.calGasO2.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.calGasO2.Location = new System.Drawing.Point(172, 25);
            this.calGasO2.Maximum = new decimal(new int[] {
            28,
            0,
            0,
            0});
            this.calGasO2.Name = "calGasO2";
            this.calGasO2.Size = new System.Drawing.Size(58, 20);
            this.calGasO2.TabIndex = 2;
            this.calGasO2.Value = new decimal(new int[] {
            18,
            0,
            0,
            0});
            this.calGasO2.ValueChanged += new System.EventHandler(this.O2ValueChanged);
            // 
            // calGasLel
            // 
            this.calGasLel.DecimalPlaces = 1;
            this.calGasLel.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.calGasLel.Location = new System.Drawing.Point(236, 25);
            this.calGasLel.Maximum = new decimal(new int[] {
            75,
            0,
            0,
            0});
            this.calGasLel.Name = "calGasLel";
            this.calGasLel.Size = new System.Drawing.Size(58, 20);
            this.calGasLel.TabIndex = 3;
            this.calGasLel.Value = new decimal(new int[] {
            50,
            0,
            0,
            0});
            // 
            // status0
            // 
            this.status0.AutoSize = true;
            this.status0.Location = new System.Drawing.Point(41, 48);
            this.status0.Name = "status0";
            this.status0.Size = new System.Drawing.Size(64, 13);
            this.status0.TabIndex = 56;
            this.status0.Text = "calibrating...";
            // 
            // status1
            // 
            this.status1.AutoSize = true;
            this.status1.Location = new System.Drawing.Point(105, 48);
            this.status1.Name = "status1";
            this.status1.Size = new System.Drawing.Size(64, 13);
            this.status1.TabIndex = 56;
            this.status1.Text = "calibrating...";
            // 
            // status2
            // 
            this.status2.AutoSize = true;
            this.status2.Location = new System.Drawing.Point(169, 48);
            this.status2.Name = "status2";
            this.status2.Size = new System.Drawing.Size(64, 13);
            this.status2.TabIndex = 56;
            this.status2.Text = "calibrating...";
            // 
            // status3
            // 
            this.status3.AutoSize = true;
            this.status3.Location = new System.Drawing.Point(233, 48);
            this.status3.Name = "status3";
            this.status3.Size = new System.Drawing.Size(64, 13);
            this.status3.TabIndex = 56;
            this.status3.Text = "calibrating...";
            // 
            // Calibrate
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Azure;
            this.CancelButton = this.exitButton;
            this.ClientSize = new System.Drawing.Size(380, 122);
            this.Controls.Add(this.status3);
            this.Controls.Add(this.status2);
            this.Controls.Add(this.status1);
            this.Controls.Add(this.status0);
            this.Controls.Add(this.calGasLel);
            this.Controls.Add(this.calGasO2);
            this.Controls.Add(this.calGasCo);
            this.Controls.Add(this.calGasH2s);
            this.Controls.Add(this.advancedGasLabelLel);
            this.Controls.Add(this.advancedGasLabelO2);
            this.Controls.Add(this.advancedGasLabelCo);
            this.Controls.Add(this.advancedGasLabelH2s);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.calibrateButton);
            this.Controls.Add(this.resultBar);
            this.Controls.Add(this.actionCancelButton);
            this.Controls.Add(this.exitButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(400, 165);
            this.Name = "Calibrate";
            this.Text = "Calibration";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormClosingEvent);
            ((System.ComponentModel.ISupportInitialize)(this.calGasH2s)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.calGasCo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.calGasO2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.calGasLel)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button actionCancelButton;
        private System.Windows.Forms.Button calibrateButton;
        private DALRERIX.Controls.ProgressBarLabel resultBar;
        private System.Windows.Forms.ToolTip toolTip;
        private System.ComponentModel.BackgroundWorker irBgWorker;
        private System.Windows.Forms.Button exitButton;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label advancedGasLabelLel;
        private System.Windows.Forms.Label advancedGasLabelO2;
        private System.Windows.Forms.Label advancedGasLabelCo;
        private System.Windows.Forms.Label advancedGasLabelH2s;
        private DALRERIX.Controls.NumericUpDownSel calGasH2s;
        private DALRERIX.Controls.NumericUpDownSel calGasCo;
        private DALRERIX.Controls.NumericUpDownSel calGasO2;
        private DALRERIX.Controls.NumericUpDownSel calGasLel;
        private System.Windows.Forms.Label status0;
        private System.Windows.Forms.Label status1;
        private System.Windows.Forms.Label status2;
        private System.Windows.Forms.Label status3;
    }
}
