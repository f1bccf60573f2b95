/*
 * Exposes the picker's number as a uint and keeps the picker placed just after the caption, which
 * AutoSize resizes whenever its text changes.
 */
using System;

using System.Windows.Forms;

namespace PelcoPlugin.UI.WinFormControls
{
    public partial class SelectNumberLabeledControl : UserControl
    {
        public SelectNumberLabeledControl(string text)
        {
            this.InitializeComponent();
            // On the AutoSize label, new text resizes it and raises SizeChanged, so the picker
            // moves before first display.
            this.lblPresetPrefix.Text = text;
        }

        public uint Value
        {
            get
            {
                return (uint)this.NumberUpDown.Value;
            }

            set
            {
                // Values below Minimum 1, such as 0, or above Maximum make NumericUpDown throw
                // ArgumentOutOfRangeException.
                this.NumberUpDown.Value = value;
            }
        }

        private void LblPresetPrefix_SizeChanged(object sender, EventArgs e)
        {
            // With Left 3, width 37 and zero padding, the picker's Left becomes 40.
            this.NumberUpDown.Left = this.lblPresetPrefix.Left + this.lblPresetPrefix.Width + this.lblPresetPrefix.Padding.Left + this.lblPresetPrefix.Padding.Right;
        }
    }
}
