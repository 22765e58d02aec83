using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace DALRERIX.Controls.About
{
	/// <summary>
	/// Shows the title, product, version, copyright and company of an assembly. OkButtonClicked is
	/// raised when OK is pressed, before the dialog closes.
	/// </summary>
	public class AboutBox
		:
		Form
	{
		public event EventHandler OkButtonClicked;

		public AboutBox(Assembly assembly)
		{
			var title		=Attribute<AssemblyTitleAttribute>(assembly, a => a.Title);
			// An assembly with no title attribute, or an empty one, falls back to its simple name.
			if(string.IsNullOrEmpty(title))
				title		=assembly.GetName().Name;

			Text				="About " + title;
			FormBorderStyle		=FormBorderStyle.FixedDialog;
			MaximizeBox			=false;
			MinimizeBox			=false;
			ShowInTaskbar		=false;
			StartPosition		=FormStartPosition.CenterParent;
			AutoSize			=true;
			AutoSizeMode		=AutoSizeMode.GrowAndShrink;
			Padding				=new Padding(12);

			var panel		=new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Dock = DockStyle.Fill };
			foreach(var line in new[]
				{
					Attribute<AssemblyProductAttribute>(assembly, a => a.Product),
					"Version " + assembly.GetName().Version,
					Attribute<AssemblyCopyrightAttribute>(assembly, a => a.Copyright),
					Attribute<AssemblyCompanyAttribute>(assembly, a => a.Company),
					Attribute<AssemblyDescriptionAttribute>(assembly, a => a.Description),
				})
				if(!string.IsNullOrEmpty(line))
					panel.Controls.Add(new Label { Text = line, AutoSize = true, Margin = new Padding(3, 3, 3, 6) });

			var okButton		=new Button { Text = "OK", Anchor = AnchorStyles.Right };
			okButton.Click		+=OkButtonClick;
			panel.Controls.Add(okButton);
			Controls.Add(panel);
			// OK is both the accept and the cancel button, so Enter and Escape also run
			// OkButtonClick and raise the event.
			AcceptButton		=okButton;
			CancelButton		=okButton;
		}

		void OkButtonClick(object sender, EventArgs e)
		{
			var handler		=OkButtonClicked;
			if(handler != null)
				handler(this, e);
			Close();
		}

		static string Attribute<T>(Assembly assembly, Func<T, string> value) where T : Attribute
		{
			var attributes		=assembly.GetCustomAttributes(typeof(T), false);
			// Only the first attribute of type T counts; none gives null, which the constructor
			// skips as empty.
			return attributes.Length == 0 ? null : value((T)attributes[0]);
		}
	}
}
