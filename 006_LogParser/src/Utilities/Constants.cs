/*
 * Shared format strings, labels and marker values for special reading states. SensorReadingUtils
 * matches the byte pairs against raw reading bytes, and matches the doubles against decoded
 * values, including those values divided by 10, 100 and 1000.
 */
namespace LogParser.Utilities
{
		public static class Constants
		{
				public const string DATETIME_FORMAT = @"yyyy-MM-dd HH:mm:ss";
				public const string EXCEL_FILENAME_DATETIME_FORMAT = "yyMMdd HH-mm-ss";

				public const string DATE_FORMAT = @"yyyy-MM-dd";

				public const string NUMBER_FORMAT_NO_DECIMALS = "0";
				public const string NUMBER_FORMAT_ONE_DECIMAL = "0.0";
				public const string NUMBER_FORMAT_TWO_DECIMAL = "0.00";
				public const string NUMBER_FORMAT_THREE_DECIMALS = "0.000";

				public const string TAU_UNITS = "Cycles";

				public const string SERIAL_HEADER = "Serial Number";
        public const string USER_ID_HEADER = "User Message";

				/// <summary>
				/// These are static fields, not constants, so a write to any of them changes every
				/// later check that uses it.
				/// </summary>
				public static byte[] EventOverloadBytes = { 0xFF, 0x7F };
				public static byte[] EventNegativeOverloadBytes = { 0x00, 0x80 };
				public static byte[] EventDisabledBytes = { 0x01, 0x80 };
				public static byte[] EventWarmingUpBytes = { 0x02, 0x80 };

				public static double EventOverloadValue = 32767.0;
				public static double EventNegativeOverloadValue = -32768.0;
				public static double EventDisabledValue = -32767.0;
				public static double EventWarmingUpValue = -32766.0;
		}
}
