/*
 * Base for data log records, with helpers that split a record's first byte into its two nibbles.
 */
namespace LogParser.Interfaces
{
		public abstract class DataLogRecordBase : IDataLogRecord
		{
				public const int ARRAY_ZERO_OFFSET = 1;
				public const int SENSOR_BYTE_IDENTIFIER_LENGTH = 1;

				public int Length { get; protected set; }

				public byte[] OriginalBytes { get; protected set; }

				/// <summary>
				/// Only the upper nibble is compared with the range: for 0x3A the range must be 3,
				/// and GetRecordIdentifier returns the lower nibble, 10.
				/// </summary>
				public static bool IsDataLogSensorRecord(byte firstByte, byte rangeIdentifier)
				{
						return (((firstByte & 0xF0) >> 4) == rangeIdentifier);
				}

				protected static int GetRecordIdentifier(byte firstByte)
				{
						return firstByte & 0x0F;
				}

				protected DataLogRecordBase() {}

				public abstract string ToString(bool showRestricted);
		}
}
