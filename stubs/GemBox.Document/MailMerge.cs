// Stand-in for GemBox.Document (commercial, not served): mail merge over the MERGEFIELD fields of
// a .docx body. Fields without a value are left in place for a later merge.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GemBox.Document.MailMerging
{
	public class FieldMergingEventArgs : EventArgs
	{
		internal FieldMergingEventArgs(Field field, object value, bool isValueFound)
		{
			Field			=field;
			Value			=value;
			IsValueFound	=isValueFound;
		}

		public Field Field { get; private set; }

		public string FieldName { get { return Field.Name; } }

		public object Value { get; private set; }

		public bool IsValueFound { get; private set; }

		/// <summary>What replaces the field; null removes the field and puts nothing in its place.</summary>
		public Inline Inline { get; set; }
	}

	public class MailMerge
	{
		readonly DocumentModel _document;

		internal MailMerge(DocumentModel document) { _document = document; }

		public event EventHandler<FieldMergingEventArgs> FieldMerging;

		/// <summary>Each merge field name once, in document order.</summary>
		public IEnumerable<string> GetMergeFieldNames()
		{
			return Field.FindMergeFields(_document.Body).Select(f => f.Name).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
		}

		/// <summary>Replaces every field whose name (any case) has a value with that value's text.</summary>
		public void Execute(KeyValuePair<string, object>[] values)
		{
			foreach(var field in Field.FindMergeFields(_document.Body))
			{
				var found		=values.Where(v => string.Equals(v.Key, field.Name, StringComparison.OrdinalIgnoreCase)).ToList();
				var value		=found.Count > 0 ? found[0].Value : null;
				var args		=new FieldMergingEventArgs(field, value, found.Count > 0);
				if(args.IsValueFound)
					args.Inline	=new Inline(Inline.TextRun(Convert.ToString(value, CultureInfo.CurrentCulture), field.ResultFormat));
				var handler		=FieldMerging;
				if(handler != null)
					handler(this, args);
				if(!args.IsValueFound)
					continue;
				if(args.Inline != null)
					field.Parts[field.Parts.Count - 1].InsertAfterSelf(args.Inline.Parts[0]);
				field.Content.Delete();
			}
		}
	}
}
