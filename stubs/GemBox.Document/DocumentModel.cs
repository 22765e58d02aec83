// Stand-in for GemBox.Document (commercial, not served): a .docx document held in memory through
// DocumentFormat.OpenXml. PDF and HTML output and printing write the document's text only, one
// line per paragraph or table row, without its layout.
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using GemBox.Document.MailMerging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace GemBox.Document
{
	/// <summary>
	/// Only Title and Author exist here, while GemBox defines many more built-in properties.
	/// </summary>
	public enum BuiltInDocumentProperty { Title, Author }

	public class DocumentProperties
	{
		public Dictionary<BuiltInDocumentProperty, string> BuiltIn { get; private set; }

		internal DocumentProperties() { BuiltIn = new Dictionary<BuiltInDocumentProperty, string>(); }

		internal string this[BuiltInDocumentProperty property]
		{
			get { string value; return BuiltIn.TryGetValue(property, out value) ? value : null; }
		}
	}

	public class BlockCollection
	{
		readonly DocumentModel _document;

		internal BlockCollection(DocumentModel document) { _document = document; }

		/// <summary>Every block of the body, the section properties left out.</summary>
		public ContentRange Content
		{
			get { return new ContentRange(_document.Body.ChildElements.Where(e => !(e is W.SectionProperties)).ToList()); }
		}
	}

	/// <summary>The whole body is one section.</summary>
	public class Section
	{
		internal Section(DocumentModel document) { Blocks = new BlockCollection(document); }

		public BlockCollection Blocks { get; private set; }
	}

	public class DocumentModel
	{
		readonly MemoryStream _stream		=new MemoryStream();
		readonly WordprocessingDocument _package;

		public DocumentProperties DocumentProperties { get; private set; }

		public MailMerge MailMerge { get; private set; }

		/// <summary>
		/// Each call builds one new Section over the whole body, so the count is one whatever
		/// section breaks the body holds, while GemBox lists the document's own sections.
		/// </summary>
		public IList<Section> Sections { get { return new[] { new Section(this) }; } }

		internal W.Body Body { get { return _package.MainDocumentPart.Document.Body; } }

		public DocumentModel()
		{
			_package		=WordprocessingDocument.Create(_stream, WordprocessingDocumentType.Document);
			_package.AddMainDocumentPart().Document		=new W.Document(new W.Body());
			DocumentProperties	=new DocumentProperties();
			MailMerge		=new MailMerge(this);
		}

		DocumentModel(byte[] docx)
		{
			_stream.Write(docx, 0, docx.Length);
			_package		=WordprocessingDocument.Open(_stream, true);
			DocumentProperties	=new DocumentProperties();
			if(_package.PackageProperties.Title != null)
				DocumentProperties.BuiltIn[BuiltInDocumentProperty.Title]		=_package.PackageProperties.Title;
			if(_package.PackageProperties.Creator != null)
				DocumentProperties.BuiltIn[BuiltInDocumentProperty.Author]		=_package.PackageProperties.Creator;
			MailMerge		=new MailMerge(this);
		}

		public static DocumentModel Load(string path)
		{
			return Load(path, LoadOptions.DocxDefault);
		}

		/// <summary>Reads a .docx file, whatever the options.</summary>
		public static DocumentModel Load(string path, LoadOptions options)
		{
			// Both overloads read the file as .docx and ignore the options and the extension,
			// while GemBox picks the reader from them, so an .html, .rtf or .pdf file fails here.
			return new DocumentModel(File.ReadAllBytes(path));
		}

		public void Save(string path, SaveOptions options)
		{
			var title		=DocumentProperties[BuiltInDocumentProperty.Title];
			var author		=DocumentProperties[BuiltInDocumentProperty.Author];
			if(options.Format == SaveFormat.Docx)
			{
				_package.MainDocumentPart.Document.Save();
				using(var file = File.Create(path))
				using(var copy = _package.Clone(file))
				{
					copy.PackageProperties.Title		=title;
					copy.PackageProperties.Creator		=author;
				}
			}
			else if(options.Format == SaveFormat.Pdf)
				File.WriteAllBytes(path, SimplePdf.Write(TextLines(), title, author));
			else
			{
				var html		=new StringBuilder("<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"><title>")
					.Append(WebUtility.HtmlEncode(title ?? string.Empty)).Append("</title></head><body>\n");
				foreach(var line in TextLines())
					html.Append("<p>").Append(WebUtility.HtmlEncode(line)).Append("</p>\n");
				File.WriteAllText(path, html.Append("</body></html>\n").ToString(), Encoding.UTF8);
			}
		}

		public void Print()
		{
			Print(null);
		}

		/// <summary>Prints the text to the named printer, or to the default one when null.</summary>
		public void Print(string printerName)
		{
			var lines		=TextLines();
			var next		=0;
			using(var font = new Font(FontFamily.GenericSansSerif, 10f))
			using(var print = new PrintDocument())
			{
				if(printerName != null)
					print.PrinterSettings.PrinterName	=printerName;
				print.PrintPage		+=( sender, e ) =>
				{
					var y		=(float)e.MarginBounds.Top;
					var height	=font.GetHeight(e.Graphics);
					for(; next < lines.Count && y + height <= e.MarginBounds.Bottom; ++next, y += height)
						e.Graphics.DrawString(lines[next], font, Brushes.Black,
							new RectangleF(e.MarginBounds.Left, y, e.MarginBounds.Width, height));
					e.HasMorePages		=next < lines.Count;
				};
				print.Print();
			}
		}

		/// <summary>The body's text: a line per paragraph, a line per table row with its cells
		/// spaced apart, and a line per break.</summary>
		internal List<string> TextLines()
		{
			var lines		=new List<string>();
			foreach(var block in Body.ChildElements)
			{
				if(block is W.Paragraph)
					lines.Add(Text(block));
				else if(block is W.Table)
					foreach(var row in block.Descendants<W.TableRow>())
						lines.Add(string.Join("    ", row.Elements<W.TableCell>().Select(Text)));
			}
			return lines.SelectMany(l => l.Split('\n')).ToList();
		}

		static string Text(OpenXmlElement element)
		{
			var text		=new StringBuilder();
			foreach(var e in element.Descendants())
			{
				if(e is W.Text)
					text.Append(e.InnerText);
				else if(e is W.TabChar)
					text.Append("    ");
				else if(e is W.Break || (e is W.Paragraph && text.Length > 0))
					text.Append(e is W.Break ? "\n" : " ");
			}
			return text.ToString();
		}
	}

	/// <summary>Writes lines of text as a plain A4 PDF in Helvetica.</summary>
	internal static class SimplePdf
	{
		const int LinesPerPage		=52;
		const int CharsPerLine		=92;

		internal static byte[] Write(IList<string> text, string title, string author)
		{
			var lines		=new List<string>();
			foreach(var line in text)
				for(var rest = line; ; rest = rest.Substring(CharsPerLine))
				{
					if(rest.Length <= CharsPerLine)
					{
						lines.Add(rest);
						break;
					}
					lines.Add(rest.Substring(0, CharsPerLine));
				}
			// Lines are cut every 92 characters, even mid-word, and pages hold 52 of them, so page
			// breaks need not match GemBox's layout.
			var pages		=System.Math.Max(1, (lines.Count + LinesPerPage - 1) / LinesPerPage);

			// Objects: 1 catalog, 2 page tree, 3 font, 4 info, then a page and its content per page.
			var objects		=new List<string>
			{
				"<< /Type /Catalog /Pages 2 0 R >>",
				"<< /Type /Pages /Kids [" + string.Join(" ", Enumerable.Range(0, pages).Select(p => (5 + 2 * p) + " 0 R")) + "] /Count " + pages + " >>",
				"<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
				"<< /Title (" + Escape(title) + ") /Author (" + Escape(author) + ") /Producer (GemBox.Document stand-in) >>",
			};
			for(var p = 0; p < pages; ++p)
			{
				var content		=new StringBuilder("BT /F1 10 Tf 14 TL 50 792 Td\n");
				foreach(var line in lines.Skip(p * LinesPerPage).Take(LinesPerPage))
					content.Append('(').Append(Escape(line)).Append(") Tj T*\n");
				content.Append("ET");
				// Each page is A4 portrait whatever the section's page setup says, unlike GemBox's
				// PDF output.
				objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (6 + 2 * p) + " 0 R >>");
				objects.Add("<< /Length " + Latin1.GetByteCount(content.ToString()) + " >>\nstream\n" + content + "\nendstream");
			}

			var pdf			=new StringBuilder("%PDF-1.4\n");
			var offsets		=new List<int>();
			for(var i = 0; i < objects.Count; ++i)
			{
				offsets.Add(Latin1.GetByteCount(pdf.ToString()));
				pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
			}
			var xref		=Latin1.GetByteCount(pdf.ToString());
			pdf.Append("xref\n0 ").Append(objects.Count + 1).Append("\n0000000000 65535 f \n");
			foreach(var offset in offsets)
				pdf.Append(offset.ToString("D10")).Append(" 00000 n \n");
			pdf.Append("trailer\n<< /Size ").Append(objects.Count + 1).Append(" /Root 1 0 R /Info 4 0 R >>\nstartxref\n")
				.Append(xref).Append("\n%%EOF\n");
			return Latin1.GetBytes(pdf.ToString());
		}

		static readonly Encoding Latin1		=Encoding.GetEncoding(28591);

		/// <summary>A PDF string body: backslash and parentheses escaped, characters outside Latin-1
		/// as '?', control characters as spaces.</summary>
		static string Escape(string s)
		{
			var escaped		=new StringBuilder();
			foreach(var c in s ?? string.Empty)
			{
				if(c == '\\' || c == '(' || c == ')')
					escaped.Append('\\').Append(c);
				else
					escaped.Append(c < ' ' ? ' ' : c > '\u00ff' ? '?' : c);
			}
			return escaped.ToString();
		}
	}
}
