// Stand-in for the commercial SpreadsheetGear library (not served): colours and named styles, applied through ClosedXML.
using System.Collections.Generic;
using ClosedXML.Excel;

namespace SpreadsheetGear
{
    public struct Color
    {
        private readonly byte _r, _g, _b;

        internal Color(byte r, byte g, byte b)
        {
            _r = r;
            _g = g;
            _b = b;
        }

        internal XLColor ToXLColor()
        {
            return XLColor.FromArgb(_r, _g, _b);
        }
    }

    public static class Colors
    {
        public static readonly Color Black = new Color(0x00, 0x00, 0x00);
        public static readonly Color DarkOrange = new Color(0xFF, 0x8C, 0x00);
        public static readonly Color Gold = new Color(0xFF, 0xD7, 0x00);
        public static readonly Color Red = new Color(0xFF, 0x00, 0x00);
        public static readonly Color Teal = new Color(0x00, 0x80, 0x80);
        public static readonly Color DarkTurquoise = new Color(0x00, 0xCE, 0xD1);
    }

    public interface IFont
    {
        bool Bold { get; set; }
        double Size { get; set; }
        Color Color { get; set; }
    }

    public interface IInterior
    {
        Color Color { get; set; }
    }

    public interface IStyle
    {
        IFont Font { get; }
        IInterior Interior { get; }
        HAlign HorizontalAlignment { get; set; }
        bool WrapText { get; set; }
    }

    public interface IStyles
    {
        IStyle this[string name] { get; }
    }

    /// <summary>
    /// ClosedXML has no named cell styles, so a named style is kept here and its settings are
    /// copied onto a range when it is assigned. The "Normal" style is also the workbook default.
    /// </summary>
    internal sealed class NamedStyle : IStyle, IFont, IInterior
    {
        private readonly IXLStyle _workbookDefault;
        private bool? _bold, _wrapText;
        private double? _size;
        private Color? _fontColor, _fillColor;
        private HAlign? _horizontalAlignment;

        internal NamedStyle(IXLStyle workbookDefault)
        {
            _workbookDefault = workbookDefault;
        }

        public IFont Font { get { return this; } }
        public IInterior Interior { get { return this; } }

        public bool Bold { get { return _bold ?? false; } set { _bold = value; Apply(_workbookDefault); } }
        public double Size { get { return _size ?? 11; } set { _size = value; Apply(_workbookDefault); } }
        Color IFont.Color { get { return _fontColor ?? Colors.Black; } set { _fontColor = value; Apply(_workbookDefault); } }
        Color IInterior.Color { get { return _fillColor ?? default(Color); } set { _fillColor = value; Apply(_workbookDefault); } }
        public HAlign HorizontalAlignment { get { return _horizontalAlignment ?? HAlign.General; } set { _horizontalAlignment = value; Apply(_workbookDefault); } }
        public bool WrapText { get { return _wrapText ?? false; } set { _wrapText = value; Apply(_workbookDefault); } }

        /// <summary>
        /// Settings are copied only when a style is assigned, so later changes to a named style do
        /// not reach ranges it was already given to. In SpreadsheetGear those cells keep following
        /// their style.
        /// </summary>
        internal void Apply(IXLStyle style)
        {
            if (style == null) return;
            if (_bold.HasValue) style.Font.Bold = _bold.Value;
            if (_size.HasValue) style.Font.FontSize = _size.Value;
            if (_fontColor.HasValue) style.Font.FontColor = _fontColor.Value.ToXLColor();
            if (_fillColor.HasValue) style.Fill.BackgroundColor = _fillColor.Value.ToXLColor();
            if (_horizontalAlignment.HasValue) style.Alignment.Horizontal = EnumMap.To<XLAlignmentHorizontalValues>(_horizontalAlignment.Value);
            if (_wrapText.HasValue) style.Alignment.WrapText = _wrapText.Value;
        }
    }

    internal sealed class WorkbookStyles : IStyles
    {
        private readonly XLWorkbook _workbook;
        private readonly Dictionary<string, NamedStyle> _styles = new Dictionary<string, NamedStyle>();

        internal WorkbookStyles(XLWorkbook workbook)
        {
            _workbook = workbook;
        }

        public IStyle this[string name]
        {
            get
            {
                NamedStyle style;
                if (!_styles.TryGetValue(name, out style))
                {
                    style = new NamedStyle(name == "Normal" ? _workbook.Style : null);
                    _styles.Add(name, style);
                }
                return style;
            }
        }
    }
}
