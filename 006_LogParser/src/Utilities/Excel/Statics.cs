/*
 * Helpers that write headers, cells, borders, column widths and frozen panes on SpreadsheetGear
 * worksheets. Row numbers from ExcelConfiguration are 1-based and are turned into zero-based cell
 * indexes. Column numbers become letters through GenerateColumnLetter and are placed into A1-style
 * addresses built from the format constants.
 */
using System;
using SpreadsheetGear;

namespace LogParser.Utilities.Excel
{
    public static class Statics
    {
        internal const string STYLE_NAME_HEADER = "Accent1";
        internal const string STYLE_NAME_HEADER_ALT = "Accent2";
        internal const string STYLE_NAME_SUBHEADER = "Accent3";
        internal const string STYLE_NAME_SUBHEADER_ALT = "Accent4";
        internal const string STYLE_NAME_NORMAL = "Normal";
        internal const string STYLE_NAME_BAD = "Bad";
        internal const string COLUMNS_STRING_FORMAT = "{0}3";
        internal const string RANGE_STRING_FORMAT = "{0}{1}:{2}{3}";
        internal const string ROWS_STRING_FORMAT = "A{0}";
        internal const int DEFAULT_WIDTH = 120;

        private static void borderAround(IRange range)
        {
            var borders = range.Borders;
            borders.LineStyle = LineStyle.Continuous;
            borders.Weight = BorderWeight.Thin;
        }

        /// <summary>
        /// Both the configured header row and columnIndex are 1-based here. The column is widened
        /// to at least DEFAULT_WIDTH and is never narrowed.
        /// </summary>
        internal static void SetHeader(ExcelConfiguration configuration, IWorksheet worksheet, int columnIndex, string headerText, IStyle style)
        {
            var range = worksheet.Cells[configuration.HeaderRowNumber - 1, columnIndex - 1];
            range.Value = headerText;
            range.Style = style;

            borderAround(range);

            setColumnWidth(worksheet, columnIndex, DEFAULT_WIDTH);
        }

        internal static void SetSubHeader(ExcelConfiguration configuration, IWorksheet worksheet, int columnIndex, string headerText, IStyle style)
        {
            var range = worksheet.Cells[configuration.SubHeaderRowNumber - 1, columnIndex - 1];
            range.Value = headerText;
            range.Style = style;

            borderAround(range);

            setColumnWidth(worksheet, columnIndex, DEFAULT_WIDTH);
        }

        /// <summary>
        /// The row is 1-based, but the column index is used as given, that is zero-based, unlike in
        /// SetHeader.
        /// </summary>
        internal static void SetCell(IWorksheet worksheet, int rowIndex, int columnIndex, object value)
        {
            var c = worksheet.Cells[rowIndex - 1, (columnIndex)];
            c.Value = value;
        }

        internal static void SetCell(IWorksheet worksheet, int rowIndex, int columnIndex, object value, IStyle style)
        {
            var range = worksheet.Cells[rowIndex - 1, (columnIndex)];
            range.Value = value;
            range.Style = style;
        }

        internal static IWorksheet FindWorksheetByName(IWorkbook excelWorkbook, string worksheetName)
        {
            if (excelWorkbook == null)
            {
                throw new ArgumentNullException("excelWorkbook");
            }

            // A blank name also raises ArgumentNullException, not only a null one.
            if (string.IsNullOrWhiteSpace(worksheetName))
            {
                throw new ArgumentNullException("worksheetName");
            }

            return excelWorkbook.Worksheets[worksheetName];
        }

        /// <summary>
        /// Cell indexes here are zero-based. The pre-increment checks the row after lastHeaderRow
        /// first, in the second column, and the method returns the first row whose value is null;
        /// with lastHeaderRow 1, the scan starts at index 2.
        /// </summary>
        internal static int FindNextEmptyLine(IWorksheet worksheet, int lastHeaderRow)
        {
            //find the next row
            var done = false;
            while (!done)
            {
                if (worksheet.Cells[++lastHeaderRow, 1].Value == null)
                {
                    done = true;
                }
            }

            return lastHeaderRow;
        }

        /// <summary>
        /// Scroll positions are reset before splitting, so lastRowToFreeze rows and lastColToFreeze
        /// columns stay fixed starting from the top-left corner.
        /// </summary>
        internal static void FreezeTopRows(IWorksheet worksheet, int lastRowToFreeze, int lastColToFreeze = 1)
        {
            worksheet.WindowInfo.ScrollColumn = 0;
            worksheet.WindowInfo.SplitColumns = lastColToFreeze;
            worksheet.WindowInfo.ScrollRow = 0;
            worksheet.WindowInfo.SplitRows = lastRowToFreeze;
            worksheet.WindowInfo.FreezePanes = true;
        }

        internal static void MergeHeaderCells(IWorksheet worksheet, int column1, int row1, int column2, int row2)
        {
            var range = worksheet.Cells[generateRangeString(column1, row1, column2, row2)];
            // Merging happens only when the range spans more than one cell, but the border is
            // drawn either way.
            if (column1 - column2 != 0 || row1 - row2 != 0)
            {
                range.Merge();
            }

            borderAround(range);
        }

        internal static void AutoFitRowHeight(IWorksheet worksheet, int rowIndex)
        {
            var rangeString = GenerateRowString(rowIndex);
            worksheet.Cells[rangeString].EntireRow.AutoFit();
        }

        /// <summary>
        /// Only grows a column: a column already at least as wide as width is left alone.
        /// </summary>
        private static void setColumnWidth(IWorksheet worksheet, int columnIndex, double width)
        {
            // get column and check the width as needed
            var columnLetter = GenerateColumnLetter(columnIndex);

            var range = worksheet.Cells[generateColumnString(columnLetter)].EntireColumn;
            if (range.ColumnWidth < width)
            {
                range.ColumnWidth = width;
            }
        }

        internal static void AutoFitWorksheetColumns(IWorksheet worksheet)
        {
            // Autofit measures at most row indexes 0 to 250. Each fitted column is then widened by
            // 15 percent, so a width of 10 becomes 11.5.
            int columnWidthCellCountLimit = worksheet.UsedRange.RowCount;
            if (columnWidthCellCountLimit > 250)
            {
                columnWidthCellCountLimit = 250;
            }

            var usedRange = worksheet.Cells[0, 0, columnWidthCellCountLimit, worksheet.UsedRange.ColumnCount];

            usedRange.Columns.AutoFit();

            // plus a little extra width please.
            foreach (IRange column in usedRange.Columns)
            {
                worksheet.Cells[1, column.Column].ColumnWidth *= 1.15;
            }
        }

        /// <summary>
        /// For a positive index, counts the whole 26s above 26 and keeps a remainder from 1 to 26,
        /// casting each to ColumnStringConversion. So 30 gives 1 and 4, 52 gives 1 and 26, and 26
        /// gives only 26. The prefix is added only when the count is positive.
        /// </summary>
        internal static string GenerateColumnLetter(int columnIndex)
        {
            var columnLetter = string.Empty;
            var nextHullabaloo = 0;

            while (columnIndex > 26)
            {
                nextHullabaloo++;
                columnIndex -= 26;
            }

            if (nextHullabaloo > 0)
            {
                columnLetter += ((ColumnStringConversion)nextHullabaloo).ToString();
            }

            columnLetter += ((ColumnStringConversion)columnIndex).ToString();

            return columnLetter;
        }

        internal static void SetColumnFormat(ExcelConfiguration excelConfiguration, IWorksheet worksheet, int columnIndex, string numberFormat)
        {
            var columnLetter = GenerateColumnLetter(columnIndex);
            worksheet.Cells[generateColumnString(columnLetter)].EntireColumn.NumberFormat = numberFormat;
        }

        /// <summary>
        /// Adds row 3 to the letter, so "D" becomes "D3". Callers take EntireColumn, so the row
        /// only serves to form a valid address.
        /// </summary>
        private static string generateColumnString(string columnLetter)
        {
            return string.Format(COLUMNS_STRING_FORMAT, columnLetter);
        }

        /// <summary>
        /// Produces the first column's letter, row1, a colon, the second column's letter and row2,
        /// with the rows inserted as given and so 1-based.
        /// </summary>
        public static string generateRangeString(int column1, int row1, int column2, int row2)
        {
            return string.Format(RANGE_STRING_FORMAT, GenerateColumnLetter(column1), row1, GenerateColumnLetter(column2), row2);
        }

        public static string GenerateRowString(int rowNumber)
        {
            return string.Format(ROWS_STRING_FORMAT, rowNumber);
        }
    }
}
