using System;
using System.Windows.Forms;

namespace DALRERIX.Controls
{
	/// <summary>
	/// A NumericUpDown that selects its whole text when it is entered, by keyboard or by a click,
	/// so that typing replaces the value.
	/// </summary>
	public class NumericUpDownSel
		:
		NumericUpDown
	{
		bool _selectOnMouseUp;

		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter(e);
			Select(0, Text.Length);
			// A click that gives the focus would place the caret on its mouse-up.
			_selectOnMouseUp		=MouseButtons != MouseButtons.None;
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if(_selectOnMouseUp)
				Select(0, Text.Length);
			_selectOnMouseUp		=false;
		}
	}
}
