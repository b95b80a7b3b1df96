namespace ElviTor
{
    partial class Form1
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

        private void InitializeComponent()
        {
            this.comboBoxConfig = new System.Windows.Forms.ComboBox();
            this.labelConfig = new System.Windows.Forms.Label();
            this.buttonFirmware = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // comboBoxConfig
            // 
            this.comboBoxConfig.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxConfig.Location = new System.Drawing.Point(12, 12);
            this.comboBoxConfig.Name = "comboBoxConfig";
            this.comboBoxConfig.Size = new System.Drawing.Size(300, 21);
            this.comboBoxConfig.TabIndex = 0;
            this.comboBoxConfig.SelectedIndexChanged += new System.EventHandler(this.comboBoxConfig_SelectedIndexChanged);
            // 
            // labelConfig
            // 
            this.labelConfig.AutoSize = true;
            this.labelConfig.Location = new System.Drawing.Point(12, 44);
            this.labelConfig.Name = "labelConfig";
            this.labelConfig.TabIndex = 1;
            // 
            // buttonFirmware
            // 
            this.buttonFirmware.Location = new System.Drawing.Point(12, 70);
            this.buttonFirmware.Name = "buttonFirmware";
            this.buttonFirmware.Size = new System.Drawing.Size(150, 23);
            this.buttonFirmware.TabIndex = 2;
            this.buttonFirmware.Text = "Firmware update...";
            this.buttonFirmware.Click += new System.EventHandler(this.buttonFirmware_Click);
            // 
            // Form1
            // 
            this.ClientSize = new System.Drawing.Size(324, 105);
            this.Controls.Add(this.comboBoxConfig);
            this.Controls.Add(this.labelConfig);
            this.Controls.Add(this.buttonFirmware);
            this.Name = "Form1";
            this.Text = "ElviTor";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ComboBox comboBoxConfig;
        private System.Windows.Forms.Label labelConfig;
        private System.Windows.Forms.Button buttonFirmware;
    }
}
