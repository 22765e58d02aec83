// Stand-in for the commercial SpreadsheetGear library (not served): a worksheet, its page setup and window, done through ClosedXML.
using System;
using ClosedXML.Excel;

namespace SpreadsheetGear
{
    public interface IWorksheet
    {
        string Name { get; set; }
        SheetVisibility Visible { get; set; }
        /// <summary>
        /// The whole sheet; its indexes are 0-based, so Cells[0, 0] is A1.
        /// </summary>
        IRange Cells { get; }
        IRange UsedRange { get; }
        IPageSetup PageSetup { get; }
        IWorksheetWindowInfo WindowInfo { get; }
        void Delete();
    }

    public interface IPageSetup
    {
        PageOrientation Orientation { get; set; }
        int FitToPagesTall { get; set; }
        int FitToPagesWide { get; set; }
        bool FitToPages { get; set; }
        string LeftFooter { set; }
        string CenterFooter { set; }
        string RightFooter { set; }
        string PrintTitleRows { set; }
        string PrintTitleColumns { set; }
    }

    public interface IWorksheetWindowInfo
    {
        int ScrollRow { get; set; }
        int ScrollColumn { get; set; }
        int SplitRows { get; set; }
        int SplitColumns { get; set; }
        bool FreezePanes { set; }
    }

    internal sealed class Worksheet : IWorksheet, IPageSetup, IWorksheetWindowInfo
    {
        private readonly IXLWorksheet _worksheet;

        internal Worksheet(IXLWorksheet worksheet)
        {
            _worksheet = worksheet;
        }

        public string Name { get { return _worksheet.Name; } set { _worksheet.Name = value; } }

        public SheetVisibility Visible
        {
            get { return EnumMap.To<SheetVisibility>(_worksheet.Visibility); }
            set { _worksheet.Visibility = EnumMap.To<XLWorksheetVisibility>(value); }
        }

        public IRange Cells { get { return new Range(_worksheet, 1, 1, XLHelper.MaxRowNumber, XLHelper.MaxColumnNumber); } }

        public IRange UsedRange
        {
            get
            {
                // An empty sheet gives A1, as an empty used range does.
                var used = _worksheet.RangeUsed();
                if (used == null)
                {
                    return new Range(_worksheet, 1, 1, 1, 1);
                }
                var first = used.RangeAddress.FirstAddress;
                var last = used.RangeAddress.LastAddress;
                return new Range(_worksheet, first.RowNumber, first.ColumnNumber, last.RowNumber, last.ColumnNumber);
            }
        }

        public IPageSetup PageSetup { get { return this; } }

        public IWorksheetWindowInfo WindowInfo { get { return this; } }

        public void Delete()
        {
            _worksheet.Delete();
        }

        #region IPageSetup
        public PageOrientation Orientation
        {
            get { return _worksheet.PageSetup.PageOrientation == XLPageOrientation.Landscape ? PageOrientation.Landscape : PageOrientation.Portrait; }
            set { _worksheet.PageSetup.PageOrientation = EnumMap.To<XLPageOrientation>(value); }
        }

        /// <summary>
        /// 0 lets the printout run to as many pages as it needs.
        /// </summary>
        public int FitToPagesTall { get { return _worksheet.PageSetup.PagesTall; } set { _worksheet.PageSetup.PagesTall = value; } }

        public int FitToPagesWide { get { return _worksheet.PageSetup.PagesWide; } set { _worksheet.PageSetup.PagesWide = value; } }

        public bool FitToPages
        {
            get { return _worksheet.PageSetup.Scale == 0; }
            set
            {
                if (value)
                {
                    _worksheet.PageSetup.FitToPages(_worksheet.PageSetup.PagesWide, _worksheet.PageSetup.PagesTall);
                }
                else
                {
                    _worksheet.PageSetup.AdjustTo(100);
                }
            }
        }

        public string LeftFooter { set { setFooter(_worksheet.PageSetup.Footer.Left, value); } }

        public string CenterFooter { set { setFooter(_worksheet.PageSetup.Footer.Center, value); } }

        public string RightFooter { set { setFooter(_worksheet.PageSetup.Footer.Right, value); } }

        private static void setFooter(IXLHFItem item, string text)
        {
            item.Clear();
            item.AddText(text ?? string.Empty);
        }

        public string PrintTitleRows { set { _worksheet.PageSetup.SetRowsToRepeatAtTop(value.Replace("$", "")); } }

        public string PrintTitleColumns { set { _worksheet.PageSetup.SetColumnsToRepeatAtLeft(value.Replace("$", "")); } }
        #endregion

        #region IWorksheetWindowInfo
        /// <summary>
        /// The 0-based first row shown in the window; a sheet that was never scrolled has no top
        /// left cell set and shows A1.
        /// </summary>
        public int ScrollRow
        {
            get { return Math.Max(_worksheet.SheetView.TopLeftCellAddress.RowNumber - 1, 0); }
            set { _worksheet.SheetView.TopLeftCellAddress = _worksheet.Cell(value + 1, ScrollColumn + 1).Address; }
        }

        public int ScrollColumn
        {
            get { return Math.Max(_worksheet.SheetView.TopLeftCellAddress.ColumnNumber - 1, 0); }
            set { _worksheet.SheetView.TopLeftCellAddress = _worksheet.Cell(ScrollRow + 1, value + 1).Address; }
        }

        public int SplitRows { get { return _worksheet.SheetView.SplitRow; } set { _worksheet.SheetView.SplitRow = value; } }

        public int SplitColumns { get { return _worksheet.SheetView.SplitColumn; } set { _worksheet.SheetView.SplitColumn = value; } }

        /// <summary>
        /// Freezes the panes at SplitRows and SplitColumns.
        /// </summary>
        public bool FreezePanes { set { if (value) _worksheet.SheetView.Freeze(SplitRows, SplitColumns); } }
        #endregion
    }
}
