// Stand-in for the commercial SpreadsheetGear library (not served): the enums LogParser uses, mapped by name onto ClosedXML's.
using System;

namespace SpreadsheetGear
{
    public enum FileFormat { OpenXMLWorkbook }

    public enum HAlign { General, Left, Center, Right }

    public enum SheetVisibility { Visible, Hidden, VeryHidden }

    public enum PageOrientation { Portrait, Landscape }

    public enum LineStyle { None, Continuous }

    public enum BorderWeight { Hair, Thin, Medium, Thick }

    internal static class EnumMap
    {
        /// <summary>
        /// Gives the ClosedXML member of the same name, e.g. HAlign.Center to XLAlignmentHorizontalValues.Center.
        /// </summary>
        internal static T To<T>(Enum value)
        {
            return (T)Enum.Parse(typeof(T), value.ToString());
        }
    }
}
