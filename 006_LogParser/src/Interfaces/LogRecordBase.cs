/*
 * Base for dated records; ParseDate reads four bytes as an Int32 in machine byte order.
 */
using System;

namespace LogParser.Interfaces
{
		public abstract class LogRecordBase : ILogRecordBase
		{
				public const int DATE_LENGTH = 4;

				public DateTime RecordDate { get; protected set; }

				public static Int32 ParseDate(byte[] dateBytes)
				{
						return BitConverter.ToInt32(dateBytes, 0);
				}
		}
}
