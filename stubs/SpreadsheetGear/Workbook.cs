// Stand-in for the commercial SpreadsheetGear library (not served): workbooks and their sheet lists, done through ClosedXML.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ClosedXML.Excel;

namespace SpreadsheetGear
{
    public static class Factory
    {
        /// <summary>
        /// A new workbook holds one sheet, "Sheet1".
        /// </summary>
        public static IWorkbook GetWorkbook()
        {
            var workbook = new XLWorkbook();
            workbook.AddWorksheet("Sheet1");
            return new Workbook(workbook);
        }

        public static IWorkbookSet GetWorkbookSet()
        {
            return new WorkbookSet();
        }
    }

    public interface IWorkbookSet
    {
        IWorkbooks Workbooks { get; }
    }

    public interface IWorkbooks
    {
        IWorkbook Open(string filename);
    }

    public interface IWorkbook
    {
        IWorksheet ActiveWorksheet { get; }
        IWorksheets Worksheets { get; }
        IStyles Styles { get; }
        void SaveAs(string filename, FileFormat fileFormat);
    }

    public interface IWorksheets : IEnumerable
    {
        /// <summary>
        /// Null when no sheet has that name.
        /// </summary>
        IWorksheet this[string name] { get; }
        IWorksheet Add();
    }

    internal sealed class WorkbookSet : IWorkbookSet, IWorkbooks
    {
        public IWorkbooks Workbooks { get { return this; } }

        public IWorkbook Open(string filename)
        {
            // Read into memory so the file is not held open; callers may delete or replace it.
            return new Workbook(new XLWorkbook(new MemoryStream(File.ReadAllBytes(filename))));
        }
    }

    internal sealed class Workbook : IWorkbook, IWorksheets
    {
        private readonly XLWorkbook _workbook;

        internal Workbook(XLWorkbook workbook)
        {
            _workbook = workbook;
            Styles = new WorkbookStyles(workbook);
        }

        public IWorksheet ActiveWorksheet
        {
            get { return new Worksheet(_workbook.Worksheets.FirstOrDefault(ws => ws.TabActive) ?? _workbook.Worksheets.First()); }
        }

        public IWorksheets Worksheets { get { return this; } }

        public IStyles Styles { get; private set; }

        public IWorksheet this[string name]
        {
            get
            {
                IXLWorksheet worksheet;
                return _workbook.Worksheets.TryGetWorksheet(name, out worksheet) ? new Worksheet(worksheet) : null;
            }
        }

        public IWorksheet Add()
        {
            var number = _workbook.Worksheets.Count + 1;
            while (_workbook.Worksheets.Contains("Sheet" + number))
            {
                number++;
            }
            return new Worksheet(_workbook.AddWorksheet("Sheet" + number));
        }

        public IEnumerator GetEnumerator()
        {
            return _workbook.Worksheets.Select(ws => (IWorksheet)new Worksheet(ws)).GetEnumerator();
        }

        public void SaveAs(string filename, FileFormat fileFormat)
        {
            // The fileFormat argument is ignored in this stub, and ClosedXML writes its own
            // workbook format, whereas SpreadsheetGear saves in the format it is asked for.
            _workbook.SaveAs(filename);
        }
    }
}
