// Stand-in for the commercial SpreadsheetGear library (not served): cell ranges with 0-based indexes, done through ClosedXML.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using ClosedXML.Excel;

namespace SpreadsheetGear
{
    public interface IRange : IEnumerable
    {
        /// <summary>
        /// 0-based, relative to the top left cell of this range.
        /// </summary>
        IRange this[int row, int column] { get; }
        IRange this[int row1, int column1, int row2, int column2] { get; }
        /// <summary>
        /// An A1-style address such as "B3" or "B1:C1".
        /// </summary>
        IRange this[string address] { get; }
        /// <summary>
        /// The top left cell's value: null when empty, else a string, double, bool or DateTime.
        /// </summary>
        object Value { get; set; }
        IStyle Style { set; }
        IBorders Borders { get; }
        string NumberFormat { set; }
        double ColumnWidth { get; set; }
        IRange EntireRow { get; }
        IRange EntireColumn { get; }
        /// <summary>
        /// The same cells taken column by column: enumerating it gives one range per column.
        /// </summary>
        IRange Columns { get; }
        /// <summary>
        /// The 0-based index of the first column.
        /// </summary>
        int Column { get; }
        int RowCount { get; }
        int ColumnCount { get; }
        void Merge();
        /// <summary>
        /// Fits the row heights of whole rows, otherwise the widths of the columns to the cells of this range.
        /// </summary>
        void AutoFit();
    }

    public interface IBorders
    {
        LineStyle LineStyle { set; }
        BorderWeight Weight { set; }
    }

    internal sealed class Range : IRange, IBorders
    {
        private readonly IXLWorksheet _worksheet;
        // 1-based and inclusive, as ClosedXML counts.
        private readonly int _row1, _column1, _row2, _column2;
        private readonly bool _byColumns;

        internal Range(IXLWorksheet worksheet, int row1, int column1, int row2, int column2, bool byColumns = false)
        {
            _worksheet = worksheet;
            _row1 = row1;
            _column1 = column1;
            _row2 = row2;
            _column2 = column2;
            _byColumns = byColumns;
        }

        private IXLRange xlRange { get { return _worksheet.Range(_row1, _column1, _row2, _column2); } }

        private bool isEntireRow { get { return _column1 == 1 && _column2 == XLHelper.MaxColumnNumber; } }

        public IRange this[int row, int column] { get { return this[row, column, row, column]; } }

        public IRange this[int row1, int column1, int row2, int column2]
        {
            get { return new Range(_worksheet, _row1 + row1, _column1 + column1, _row1 + row2, _column1 + column2); }
        }

        public IRange this[string address]
        {
            get
            {
                var range = _worksheet.Range(address).RangeAddress;
                return new Range(_worksheet, range.FirstAddress.RowNumber, range.FirstAddress.ColumnNumber, range.LastAddress.RowNumber, range.LastAddress.ColumnNumber);
            }
        }

        public object Value
        {
            get
            {
                var value = _worksheet.Cell(_row1, _column1).Value;
                switch (value.Type)
                {
                    case XLDataType.Blank: return null;
                    case XLDataType.Boolean: return value.GetBoolean();
                    case XLDataType.Number: return value.GetNumber();
                    case XLDataType.DateTime: return value.GetDateTime();
                    case XLDataType.TimeSpan: return value.GetTimeSpan();
                    case XLDataType.Error: return value.GetError();
                    default: return value.GetText();
                }
            }
            set { xlRange.Value = XLCellValue.FromObject(value, CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Applying a style copies its settings onto these cells once. Later changes to that style
        /// do not restyle them here, whereas SpreadsheetGear cells keep referring to the named
        /// style they were given.
        /// </summary>
        public IStyle Style { set { ((NamedStyle)value).Apply(xlRange.Style); } }

        public IBorders Borders { get { return this; } }

        /// <summary>
        /// Any line style other than None becomes a thin solid border in this stub, whereas
        /// SpreadsheetGear draws the line style it is given.
        /// </summary>
        public LineStyle LineStyle { set { setBorder(value == LineStyle.None ? XLBorderStyleValues.None : XLBorderStyleValues.Thin); } }

        public BorderWeight Weight { set { setBorder(EnumMap.To<XLBorderStyleValues>(value)); } }

        private void setBorder(XLBorderStyleValues border)
        {
            var style = xlRange.Style;
            style.Border.OutsideBorder = border;
            style.Border.InsideBorder = border;
        }

        public string NumberFormat
        {
            set
            {
                if (_row1 == 1 && _row2 == XLHelper.MaxRowNumber)
                {
                    _worksheet.Columns(_column1, _column2).Style.NumberFormat.Format = value;
                }
                else
                {
                    xlRange.Style.NumberFormat.Format = value;
                }
            }
        }

        public double ColumnWidth
        {
            get { return _worksheet.Column(_column1).Width; }
            set { _worksheet.Columns(_column1, _column2).Width = value; }
        }

        public IRange EntireRow { get { return new Range(_worksheet, _row1, 1, _row2, XLHelper.MaxColumnNumber); } }

        public IRange EntireColumn { get { return new Range(_worksheet, 1, _column1, XLHelper.MaxRowNumber, _column2); } }

        public IRange Columns { get { return new Range(_worksheet, _row1, _column1, _row2, _column2, true); } }

        public int Column { get { return _column1 - 1; } }

        public int RowCount { get { return _row2 - _row1 + 1; } }

        public int ColumnCount { get { return _column2 - _column1 + 1; } }

        public void Merge()
        {
            xlRange.Merge();
        }

        public void AutoFit()
        {
            if (isEntireRow)
            {
                _worksheet.Rows(_row1, _row2).AdjustToContents();
                return;
            }
            for (var column = _column1; column <= _column2; column++)
            {
                _worksheet.Column(column).AdjustToContents(_row1, _row2);
            }
        }

        public IEnumerator GetEnumerator()
        {
            var parts = new List<IRange>();
            for (var column = _column1; column <= _column2; column++)
            {
                if (_byColumns)
                {
                    parts.Add(new Range(_worksheet, _row1, column, _row2, column));
                    continue;
                }
                for (var row = _row1; row <= _row2; row++)
                {
                    parts.Add(new Range(_worksheet, row, column, row, column));
                }
            }
            return parts.GetEnumerator();
        }
    }
}
