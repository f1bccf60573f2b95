namespace PelcoPlugin.UI.WinFormControls
{
    partial class SelectNumberLabeledControl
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblPresetPrefix = new System.Windows.Forms.Label();
            this.NumberUpDown = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.NumberUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // lblPresetPrefix
            // 
            this.lblPresetPrefix.AutoSize = true;
            this.lblPresetPrefix.Location = new System.Drawing.Point(3, 0);
            this.lblPresetPrefix.Name = "lblPresetPrefix";
            this.lblPresetPrefix.Size = new System.Drawing.Size(37, 13);
            this.lblPresetPrefix.TabIndex = 0;
            this.lblPresetPrefix.Text = "Preset";
            this.lblPresetPrefix.SizeChanged += new System.EventHandler(this.LblPresetPrefix_SizeChanged);
            // 
            // NumberUpDown
            // 
            this.NumberUpDown.Location = new System.Drawing.Point(46, -2);
            this.NumberUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.NumberUpDown.Name = "NumberUpDown";
            this.NumberUpDown.Size = new System.Drawing.Size(49, 20);
            this.NumberUpDown.TabIndex = 1;
            this.NumberUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // SelectNumberLabeledControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.NumberUpDown);
            this.Controls.Add(this.lblPresetPrefix);
            this.Name = "SelectNumberLabeledControl";
            this.Size = new System.Drawing.Size(90, 21);
            ((System.ComponentModel.ISupportInitialize)(this.NumberUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblPresetPrefix;
        public System.Windows.Forms.NumericUpDown NumberUpDown;
    }
}
