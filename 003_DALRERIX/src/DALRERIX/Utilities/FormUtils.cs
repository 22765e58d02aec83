using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace DALRERIX.Utilities
{
	/// <summary>
	/// Keeps a window's place, size and maximised state as "x,y,width,height,state".
	/// </summary>
	public static class FormUtils
	{
		/// <summary>The normal bounds (those before maximising) and the window state.</summary>
		public static string GeometryToString(Form f)
		{
			var bounds		=f.WindowState == FormWindowState.Normal ? f.Bounds : f.RestoreBounds;
			return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3},{4}",
				bounds.X, bounds.Y, bounds.Width, bounds.Height, f.WindowState);
		}

		/// <summary>
		/// A null, empty or unreadable string leaves the form as it is. A window that would lie
		/// off every screen is moved to the primary screen's corner; the size is kept at least the
		/// form's MinimumSize.
		/// </summary>
		public static void GeometryFromString(string s, Form f)
		{
			var parts		=(s ?? string.Empty).Split(',');
			var numbers		=new int[4];
			if(parts.Length < 4)
				return;
			for(var i = 0; i < 4; ++i)
				if(!int.TryParse(parts[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out numbers[i]))
					return;
			var bounds		=new Rectangle(numbers[0], numbers[1], numbers[2], numbers[3]);
			if(bounds.Width <= 0 || bounds.Height <= 0)
				return;
			bounds.Size			=new Size(Math.Max(bounds.Width, f.MinimumSize.Width), Math.Max(bounds.Height, f.MinimumSize.Height));
			if(!Screen.AllScreens.Any(screen => screen.WorkingArea.IntersectsWith(bounds)))
				bounds.Location		=Screen.PrimaryScreen.WorkingArea.Location;

			f.StartPosition		=FormStartPosition.Manual;
			f.Bounds			=bounds;
			FormWindowState state;
			if(parts.Length > 4 && Enum.TryParse(parts[4], out state) && state == FormWindowState.Maximized)
				f.WindowState	=state;
		}
	}
}
