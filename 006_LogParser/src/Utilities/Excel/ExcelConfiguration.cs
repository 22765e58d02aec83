/*
 * Styling and layout settings for the Excel export. The constructor sets the defaults: header row
 * 1, orange and gold header fills, teal and turquoise alternates, red alarm highlighting and font
 * size 12 throughout.
 */
using SpreadsheetGear;

namespace LogParser.Utilities.Excel
{
		public class ExcelConfiguration
		{
				private int _headerRowNumber;

				public ExcelConfiguration()
				{
						this.HeaderRowNumber = 1;
						this.HeaderBackgroundColor = Colors.DarkOrange;
						this.SubHeaderBackgroundColor = Colors.Gold;

						this.HeaderFontSize = 12;
						this.SubHeaderFontSize = 12;
						this.LogDataFontSize = 12;

						this.AlarmStatusHighlightColor = Colors.Red;

						this.AltHeaderBackgroundColor = SpreadsheetGear.Colors.Teal;
						this.AltSubHeaderBackgroundColor = Colors.DarkTurquoise;
				}


				/// <summary>
				/// Row numbers are 1-based. Setting the header row always places the sub-header on
				/// the next row, so the default of 1 gives a sub-header row of 2.
				/// </summary>
				public int HeaderRowNumber
				{
						get { return _headerRowNumber; }
						set
						{
								_headerRowNumber = value;
								this.SubHeaderRowNumber = value + 1;
						}
				}

				public int HeaderFontSize { get; set; }
				public Color HeaderBackgroundColor { get; set; }
				public Color AltHeaderBackgroundColor { get; set; }

				public int SubHeaderRowNumber { get; private set; }
				public int SubHeaderFontSize { get; set; }
				public Color SubHeaderBackgroundColor { get; set; }
				public Color AltSubHeaderBackgroundColor { get; set; }

				public int LogDataFontSize { get; set; }

				public Color AlarmStatusHighlightColor { get; set; }
		}
}
