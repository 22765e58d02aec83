/*
 * Numeric selector that shows n/a when its value is 0 and otherwise uses the base control's text.
 */
using DALRERIX.Controls;

namespace SyroLin
{
    public class AlarmControl : NumericUpDownSel
    {
        protected override void UpdateEditText()
        {
            if (Value == 0)
            {
                this.Text = "n/a";
            }
            else
            {
                base.UpdateEditText();
            }
        }
    }
}
