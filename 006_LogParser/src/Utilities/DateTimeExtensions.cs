using System;

namespace LogParser.Utilities
{
// ReSharper disable InconsistentNaming
		public static class DateTimeExtensions
		{
				private static DateTime _epochStart = new DateTime(1970, 1, 1);

				/// <summary>
				/// Convert a date to Universal UNIX time.
				/// </summary>
				/// <param name="date">The <see cref="DateTime"/> to convert.</param>
				/// <returns>An <see cref="Int32"/>.</returns>
				public static int ToUniversalUnixTimeGmt(this DateTime date)
				{
						// ToUniversalTime treats an Unspecified date as local time. The cast drops
						// fractions, so 00:00:01.9 UTC gives 1.
						return (int)(date.ToUniversalTime() - _epochStart).TotalSeconds;
				}

				/// <summary>
				/// Convert Universal UNIX time to GMT time.
				/// </summary>
				/// <param name="utc">The UNIX time to convert.</param>
				/// <returns>A <see cref="DateTime" />.</returns>
				public static DateTime ToGmtFromUniversalUnixTime(this int utc)
				{
						// The result is the UTC instant but has Kind Unspecified. A value of 0
						// gives 1970-01-01 00:00:00.
						return _epochStart.AddSeconds(utc);
				}

				/// <summary>
				/// Convert Universal UNIX to local time.
				/// </summary>
				/// <param name="utc">The UNIX time to convert.</param>
				/// <returns>A <see cref="DateTime" />.</returns>
				public static DateTime ToLocalTimeFromUniversalUnixTime(this int utc)
				{
						// ToLocalTime treats the Unspecified epoch-based value as UTC before
						// shifting it to the local zone.
						return _epochStart.AddSeconds(utc).ToLocalTime();
				}
		}
}
