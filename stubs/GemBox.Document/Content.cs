// Stand-in for GemBox.Document (commercial, not served): elements, ranges and positions over the
// OpenXml elements of a .docx body.
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace GemBox.Document
{
	/// <summary>One document element, held as one or more sibling OpenXml elements.</summary>
	public class Element
	{
		internal readonly IList<OpenXmlElement> Parts;

		internal Element(IList<OpenXmlElement> parts) { Parts = parts; }

		public ContentRange Content { get { return new ContentRange(Parts); } }

		public Element Parent { get { return new Element(new[] { Parts[0].Parent }); } }

		/// <summary>The elements beside this one in its parent, this one counted once.</summary>
		public ElementCollection ParentCollection
		{
			get
			{
				var count		=Parts[0].Parent.ChildElements.Count(
					c => !(c is W.ParagraphProperties) && !(c is W.RunProperties) && (c == Parts[0] || !Parts.Contains(c)));
				return new ElementCollection(count);
			}
		}
	}

	public class ElementCollection
	{
		internal ElementCollection(int count) { Count = count; }

		public int Count { get; private set; }
	}

	/// <summary>A run of text that a merge puts in place of a field.</summary>
	public class Inline : Element
	{
		internal Inline(W.Run run) : base(new OpenXmlElement[] { run }) { }

		/// <summary>A run holding text; line feeds become breaks and tabs become tab characters.</summary>
		internal static W.Run TextRun(string text, W.RunProperties format)
		{
			var run		=new W.Run();
			if(format != null)
				run.Append(format.CloneNode(true));
			var lines	=(text ?? string.Empty).Replace("\r", string.Empty).Split('\n');
			for(var l = 0; l < lines.Length; ++l)
			{
				if(l > 0)
					run.Append(new W.Break());
				var tabs	=lines[l].Split('\t');
				for(var t = 0; t < tabs.Length; ++t)
				{
					if(t > 0)
						run.Append(new W.TabChar());
					run.Append(new W.Text(tabs[t]) { Space = SpaceProcessingModeValues.Preserve });
				}
			}
			return run;
		}
	}

	public class ContentRange
	{
		internal readonly IList<OpenXmlElement> Parts;

		internal ContentRange(IList<OpenXmlElement> parts) { Parts = parts; }

		public ContentPosition End { get { return new ContentPosition(Parts[Parts.Count - 1]); } }

		public void Delete()
		{
			foreach(var part in Parts)
				if(part.Parent != null)
					part.Remove();
		}
	}

	/// <summary>The position just after one OpenXml element.</summary>
	public class ContentPosition
	{
		readonly OpenXmlElement _after;

		internal ContentPosition(OpenXmlElement after) { _after = after; }

		/// <summary>Inserts the text of an HTML, RTF or plain string as one run.</summary>
		public ContentRange LoadText(string text, LoadOptions options)
		{
			var html		=options as HtmlLoadOptions;
			var format		=html != null && html.InheritCharacterFormat ? _after.GetFirstChild<W.RunProperties>() : null;
			var run			=Inline.TextRun(options.ToPlainText(text), format);
			_after.InsertAfterSelf(run);
			return new ContentRange(new OpenXmlElement[] { run });
		}

		/// <summary>Inserts copies of the blocks of a range after the paragraph that holds this
		/// position.</summary>
		public ContentRange InsertRange(ContentRange range)
		{
			OpenXmlElement at		=_after as W.Paragraph ?? _after.Ancestors<W.Paragraph>().FirstOrDefault() ?? _after;
			var copies				=new List<OpenXmlElement>();
			foreach(var part in range.Parts)
			{
				var copy		=part.CloneNode(true);
				at.InsertAfterSelf(copy);
				at				=copy;
				copies.Add(copy);
			}
			return new ContentRange(copies);
		}
	}

	/// <summary>A merge field: a w:fldSimple, or the runs from a field's begin to its end mark.</summary>
	public class Field : Element
	{
		internal readonly string Name;

		internal Field(IList<OpenXmlElement> parts, string name) : base(parts) { Name = name; }

		/// <summary>The format of the field's shown result, for the text that replaces it.</summary>
		internal W.RunProperties ResultFormat
		{
			get
			{
				var run		=Parts.SelectMany(p => p is W.Run ? new[] { (W.Run)p } : p.Descendants<W.Run>())
					.LastOrDefault(r => r.GetFirstChild<W.Text>() != null);
				return run == null ? null : run.GetFirstChild<W.RunProperties>();
			}
		}

		static readonly System.Text.RegularExpressions.Regex MergeField		=new System.Text.RegularExpressions.Regex(
			@"^\s*MERGEFIELD\s+(""(?<n>[^""]+)""|(?<n>[^\s\\]+))", System.Text.RegularExpressions.RegexOptions.IgnoreCase);

		/// <summary>The merge fields under root, in document order.</summary>
		internal static List<Field> FindMergeFields(OpenXmlElement root)
		{
			var fields		=new List<Field>();
			List<OpenXmlElement> runs	=null;
			var code		=new System.Text.StringBuilder();
			var depth		=0;
			foreach(var element in root.Descendants())
			{
				var simple		=element as W.SimpleField;
				if(simple != null && depth == 0)
				{
					var m		=MergeField.Match(simple.Instruction == null ? string.Empty : simple.Instruction.Value);
					if(m.Success)
						fields.Add(new Field(new OpenXmlElement[] { simple }, m.Groups["n"].Value));
					continue;
				}
				var run			=element as W.Run;
				if(run == null)
					continue;
				var mark		=run.GetFirstChild<W.FieldChar>();
				if(mark != null && mark.FieldCharType != null && mark.FieldCharType.Value == W.FieldCharValues.Begin && depth++ == 0)
				{
					runs		=new List<OpenXmlElement>();
					code.Clear();
				}
				if(depth == 0)
					continue;
				runs.Add(run);
				if(depth == 1)
					foreach(var instr in run.Elements<W.FieldCode>())
						code.Append(instr.Text);
				if(mark != null && mark.FieldCharType != null && mark.FieldCharType.Value == W.FieldCharValues.End && --depth == 0)
				{
					var m		=MergeField.Match(code.ToString());
					if(m.Success)
						fields.Add(new Field(runs, m.Groups["n"].Value));
				}
			}
			return fields;
		}
	}
}
