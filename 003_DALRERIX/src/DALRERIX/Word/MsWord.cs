/*
 * Wraps a GemBox document: the constructor sets the license, loads a DOCX template or starts an
 * empty document, then caches the template's merge field names. Callers fill fields through mail
 * merge, either plainly or with a handler that inserts HTML, RTF or DOCX content for prefixed
 * field names. The result is then saved in a format chosen by file extension, or printed. Close
 * and Dispose drop the shared document reference, after which both print methods return without
 * printing.
 */
using GemBox.Document;
using GemBox.Document.MailMerging;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DALRERIX.Word
{
	public class MsWord
		:
		System.IDisposable
	{
		public const string GbdLicense =		"YOUR-GEMBOX-DOCUMENT-LICENSE-KEY";

		DocumentModel Doc { get; set; }

		/// <summary>
		/// Filled once at construction, so it lists the template's fields and is not refreshed
		/// after merges.
		/// </summary>
		public string[] MergeFields { get; private set; }

		public MsWord()
			:
			this(templateFileName: null)
		{ }

		public MsWord(string templateFileName)
		{
			ComponentInfo.SetLicense(GbdLicense);			
			Doc			=
				string.IsNullOrEmpty(templateFileName)
				?new DocumentModel()
				:DocumentModel.Load(templateFileName, LoadOptions.DocxDefault);

			FindMergeFields();
		}

		private void FindMergeFields()
		{
			var fieldNames		=new List<string>();			
			foreach(var val in Doc.MailMerge.GetMergeFieldNames())
				fieldNames.Add(val);
			MergeFields			=fieldNames.ToArray();
		}

		public void SetMergeField(string fieldName, object value)
		{
			Doc.MailMerge.Execute(new[] { new KeyValuePair<string,object>(fieldName, value) });
		}

		public void SetMergeFields(KeyValuePair<string,object>[] pairs)
		{
			Doc.MailMerge.Execute(pairs);
		}

		public void SetMergeFields(string[] keys, object[] vals)
		{
			// When the lengths differ nothing is merged, and each pair otherwise runs its own
			// separate merge.
			if(keys.Length == vals.Length)
				for(var i = 0; i < keys.Length; ++i)
					SetMergeField(keys[i], vals[i]);
		}

		public void SetMergeFieldCustom(string fieldName, object value)
		{
			// The handler serves this merge only, so later calls do not run it again.
			System.EventHandler<FieldMergingEventArgs> merging	=
				( object sender, FieldMergingEventArgs e ) =>
				{
					// Fields with no value are left to the default merge behaviour.
					if(!e.IsValueFound)
						return;
					bool updateInline		=true;
					// Prefixes are matched after lowering the name, so "HTML:Body" counts as an
					// HTML field.
					if(e.FieldName.ToLower().StartsWith("html:"))
						e.Field.Content.End.LoadText(e.Value as string, new HtmlLoadOptions() { InheritCharacterFormat = true } );
					else if(e.FieldName.ToLower().StartsWith("rtf:"))
						e.Field.Content.End.LoadText(e.Value as string, new RtfLoadOptions() );
					else if(e.FieldName.ToLower().StartsWith("docx:"))
					{
						// A DOCX value may be a file path, a loaded document or another wrapper;
						// only the first section's blocks are inserted, and any other type inserts
						// nothing yet still clears the field.
						var typ		=e.Value.GetType();
						if(typ.Equals(typeof(string)))
							e.Field.Content.End.InsertRange(DocumentModel.Load(e.Value as string).Sections[0].Blocks.Content );
						else if(typ.Equals(typeof(DocumentModel)))
							e.Field.Content.End.InsertRange((e.Value as DocumentModel).Sections[0].Blocks.Content );
						else if(typ.Equals(typeof(MsWord)))
							e.Field.Content.End.InsertRange((e.Value as MsWord).Doc.Sections[0].Blocks.Content );
					}
					else
						updateInline=false;
					if(updateInline)
					{
						// Clearing Inline stops the merge from also writing the raw value as text.
						e.Inline		=null;
						// When the field is the only element in its parent, that parent's content
						// is deleted as well.
						if(e.Field.ParentCollection.Count == 1)
							e.Field.Parent.Content.Delete();
					}
				};
			Doc.MailMerge.FieldMerging		+=merging;
			Doc.MailMerge.Execute(new[] { new KeyValuePair<string, object>(fieldName, value) });
			Doc.MailMerge.FieldMerging		-=merging;
		}

		public void SetProperties(string name, string author)
		{
			Doc.DocumentProperties.BuiltIn[ BuiltInDocumentProperty.Title ]		=name;
			Doc.DocumentProperties.BuiltIn[ BuiltInDocumentProperty.Author ]	=author;
		}

		public void Save(string fileName)
		{
			// The comparison is case-sensitive, so "report.PDF" falls through to HTML output.
			var ext		=System.IO.Path.GetExtension(fileName);
			if(ext == ".docx")
				Doc.Save(fileName, SaveOptions.DocxDefault);
			else if(ext == ".pdf")
				Doc.Save(fileName, SaveOptions.PdfDefault);
			else
				Doc.Save(fileName, SaveOptions.HtmlDefault);
		}

		public void PrintWithDialog()
		{
			if(Doc == null)
				return;

			using(PrintDialog pd = new PrintDialog())
			{
				// Only whole-document printing is offered.
				pd.AllowCurrentPage		=false;
				pd.AllowSelection		=false;
				pd.AllowSomePages		=false;
				if(pd.ShowDialog() == DialogResult.OK)
					Print(pd.PrinterSettings.PrinterName);
			}
		}

		public void Print(string printerName=null)
		{
			if(Doc == null)
				return;

			// A null name prints to the default printer.
			if(printerName == null)
				Doc.Print();
			else
				Doc.Print(printerName);
		}

		public void Close()
		{
			Doc			=null;
		}

		public void Dispose() { Close(); }
		
	}
}
