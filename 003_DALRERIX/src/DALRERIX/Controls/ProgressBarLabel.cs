/*
 * Draws a text label over a partly filled gradient bar. Value and the colour and gradient setters
 * store their field and call Invalidate. OnPaint then fills the left Value percent of the client
 * area and draws Text centred over the whole control.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DALRERIX.Controls
{
	/// <summary>
	/// A label that paints a bar Value percent wide, shaded from BarBackColor to BarForeColor in
	/// GradientStyle, with its Text centred on top. Every setter repaints.
	/// </summary>
	public class ProgressBarLabel
		:
		Control
	{
		int _value;
		Color _barBackColor;
		Color _barForeColor;
		LinearGradientMode _gradientStyle		=LinearGradientMode.Horizontal;

		public ProgressBarLabel()
		{
			// UserPaint and AllPaintingInWmPaint leave all drawing to OnPaint, double-buffered;
			// ResizeRedraw repaints on resize so the bar follows the new width.
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
				| ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
		}

		/// <summary>0 to 100; values outside are clamped.</summary>
		public int Value
		{
			get { return _value; }
			set { _value = Math.Max(0, Math.Min(100, value)); Invalidate(); }
		}

		public Color BarBackColor
		{
			get { return _barBackColor; }
			set { _barBackColor = value; Invalidate(); }
		}

		public Color BarForeColor
		{
			get { return _barForeColor; }
			set { _barForeColor = value; Invalidate(); }
		}

		public LinearGradientMode GradientStyle
		{
			get { return _gradientStyle; }
			set { _gradientStyle = value; Invalidate(); }
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			// The width uses integer maths: with a 250-pixel client and Value 33, 250 * 33 / 100
			// gives 82 pixels.
			var bar		=new Rectangle(0, 0, ClientSize.Width * _value / 100, ClientSize.Height);
			// LinearGradientBrush rejects an empty rectangle, so a zero Value or zero height skips
			// the fill.
			if(bar.Width > 0 && bar.Height > 0)
				using(var brush = new LinearGradientBrush(bar, _barBackColor, _barForeColor, _gradientStyle))
					e.Graphics.FillRectangle(brush, bar);
			TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, ForeColor,
				TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak | TextFormatFlags.EndEllipsis);
		}
	}
}
