namespace SyroLin
{
    partial class License
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button buttonUnlock;
        private System.Windows.Forms.Label label2;
        public System.Windows.Forms.TextBox textBoxPcId;
        public System.Windows.Forms.TextBox textBoxLicenceKey;
        public System.Windows.Forms.Label labelPcId;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(License));
            this.textBoxPcId = new System.Windows.Forms.TextBox();
            this.textBoxLicenceKey = new System.Windows.Forms.TextBox();
            this.buttonUnlock = new System.Windows.Forms.Button();
            this.labelPcId = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // textBoxPcId
            // 
            this.textBoxPcId.Location = new System.Drawing.Point(15, 25);
            this.textBoxPcId.Name = "textBoxPcId";
            this.textBoxPcId.Size = new System.Drawing.Size(263, 20);
            this.textBoxPcId.TabIndex = 0;
            // 
            // textBoxLicenceKey
            // 
            this.textBoxLicenceKey.Location = new System.Drawing.Point(15, 74);
            this.textBoxLicenceKey.Name = "textBoxLicenceKey";
            this.textBoxLicenceKey.Size = new System.Drawing.Size(450, 20);
            this.textBoxLicenceKey.TabIndex = 1;
            // 
            // buttonUnlock
            // 
            this.buttonUnlock.Location = new System.Drawing.Point(203, 112);
            this.buttonUnlock.Name = "buttonUnlock";
            this.buttonUnlock.Size = new System.Drawing.Size(75, 23);
            this.buttonUnlock.TabIndex = 2;
            this.buttonUnlock.Text = "Unlock";
            this.buttonUnlock.UseVisualStyleBackColor = true;
            this.buttonUnlock.MouseClick += new System.Windows.Forms.MouseEventHandler(this.buttonUnlock_MouseClick);
            // 
            // labelPcId
            // 
            this.labelPcId.AutoSize = true;
            this.labelPcId.Location = new System.Drawing.Point(12, 9);
            this.labelPcId.Name = "labelPcId";
            this.labelPcId.Size = new System.Drawing.Size(35, 13);
            this.labelPcId.TabIndex = 3;
            this.labelPcId.Text = "PC ID";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 58);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(212, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "License key (Contact DALRERIX for Licence Key)";
            // 
            // License
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Honeydew;
            this.ClientSize = new System.Drawing.Size(494, 142);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.labelPcId);
            this.Controls.Add(this.buttonUnlock);
            this.Controls.Add(this.textBoxLicenceKey);
            this.Controls.Add(this.textBoxPcId);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(510, 180);
            this.Name = "License";
            this.Text = "License";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
