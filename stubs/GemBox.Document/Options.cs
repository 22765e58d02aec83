// Stand-in for GemBox.Document (commercial, not served): load and save options. HTML and RTF text
// is read as plain text; documents are read as .docx only.
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace GemBox.Document
{
	public class LoadOptions
	{
		public static LoadOptions DocxDefault { get { return new LoadOptions(); } }

		internal virtual string ToPlainText(string text) { return text ?? string.Empty; }
	}

	public class HtmlLoadOptions : LoadOptions
	{
		/// <summary>The inserted text takes the character format found at the insert position.</summary>
		public bool InheritCharacterFormat { get; set; }

		internal override string ToPlainText(string text)
		{
			text		=Regex.Replace(text ?? string.Empty, @"<\s*br\s*/?\s*>|<\s*/\s*(p|div|li|h\d)\s*>", "\n", RegexOptions.IgnoreCase);
			return WebUtility.HtmlDecode(Regex.Replace(text, @"<[^>]*>", string.Empty)).TrimEnd('\n');
		}
	}

	public class RtfLoadOptions : LoadOptions
	{
		static readonly Regex ControlWord		=new Regex(@"\\([a-zA-Z]+)(-?\d+)? ?|\\'([0-9a-fA-F]{2})|\\(.)", RegexOptions.Singleline);
		static readonly string[] Destinations	={ "fonttbl", "colortbl", "stylesheet", "info", "pict", "header", "footer" };

		internal override string ToPlainText(string text)
		{
			text				=text ?? string.Empty;
			var sb				=new StringBuilder();
			var outer			=new Stack<bool>();
			bool skipping		=false;
			for(var i = 0; i < text.Length; ++i)
			{
				var c		=text[i];
				if(c == '{')
					outer.Push(skipping);
				else if(c == '}')
					skipping	=outer.Count > 0 && outer.Pop();
				else if(c == '\\')
				{
					var m		=ControlWord.Match(text, i);
					if(!m.Success || m.Index != i)
						break;
					i			+=m.Length - 1;
					if(m.Groups[1].Success)
					{
						var word	=m.Groups[1].Value;
						if(System.Array.IndexOf(Destinations, word) >= 0)
							skipping	=true;
						else if(!skipping && (word == "par" || word == "line"))
							sb.Append('\n');
						else if(!skipping && word == "tab")
							sb.Append('\t');
					}
					else if(m.Groups[3].Success)
					{
						if(!skipping)
							sb.Append((char)System.Convert.ToByte(m.Groups[3].Value, 16));
					}
					else if(m.Groups[4].Value == "*")
						skipping	=true;
					else if(!skipping)
						sb.Append(m.Groups[4].Value);
				}
				else if(!skipping && c != '\r' && c != '\n')
					sb.Append(c);
			}
			return sb.ToString().Trim('\n');
		}
	}

	internal enum SaveFormat { Docx, Pdf, Html }

	public class SaveOptions
	{
		internal SaveFormat Format { get; private set; }

		SaveOptions(SaveFormat format) { Format = format; }

		public static SaveOptions DocxDefault { get { return new SaveOptions(SaveFormat.Docx); } }
		public static SaveOptions PdfDefault { get { return new SaveOptions(SaveFormat.Pdf); } }
		public static SaveOptions HtmlDefault { get { return new SaveOptions(SaveFormat.Html); } }
	}
}
