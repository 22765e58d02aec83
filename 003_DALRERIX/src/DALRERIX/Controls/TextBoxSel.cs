using System;
using System.Windows.Forms;

namespace DALRERIX.Controls
{
	/// <summary>
	/// A TextBox that selects its whole text when it is entered, by keyboard or by a click.
	/// </summary>
	public class TextBoxSel
		:
		TextBox
	{
		bool _selectOnMouseUp;

		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter(e);
			SelectAll();
			// A click that gives the focus would place the caret on its mouse-up.
			_selectOnMouseUp		=MouseButtons != MouseButtons.None;
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if(_selectOnMouseUp)
				SelectAll();
			_selectOnMouseUp		=false;
		}
	}
}
