using System.Windows.Forms;
using SyroLin.Properties;

namespace SyroLin
{
	internal class ActivityLedControl : NumericUpDownSel
	{
		/// <summary>
		/// Stepping up from Off lands on 5, and values 2 to 4 snap back to Off.
		/// </summary>
		protected override void UpdateEditText()
		{
			if (Value == 0) this.Text = "Off";

			if (Value == 1)
			{
				Value = 5;
				this.Text = "5";
				return;
			}

			if (Value < 5)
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
