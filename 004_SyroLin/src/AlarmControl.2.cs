using System.Windows.Forms;
using SyroLin.Properties;

namespace SyroLin
{
	public class AlarmControl : NumericUpDownSel
	{
		protected override void UpdateEditText()
		{
			// A value of zero is displayed as n/a instead of a number.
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
