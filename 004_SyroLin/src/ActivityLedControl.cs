/*
 * Displays a numeric selector where 1 jumps to 5 and other values under 5 fall back to 0, shown as
 * Off.
 */
using DALRERIX.Controls;

namespace SyroLin
{
    class ActivityLedControl : NumericUpDownSel
    {
        protected override void UpdateEditText()
        {
            if (Value == 0)
            {
                this.Text = "Off";
            }

            // Zero also falls through to the under-5 branch below, so it stays 0 and Off.
            if (Value == 1)
            {
                Value = 5;
                this.Text = "5";
            }
            else if (Value < 5)
            {
                Value = 0;
                this.Text = "Off";
            }
            else
            {
                base.UpdateEditText();
            }
        }
    }
}
