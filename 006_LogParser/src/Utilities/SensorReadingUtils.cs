using System;

namespace LogParser.Utilities
{
		public static class SensorReadingUtils
		{
				/// <summary>
				/// Display text for the special reading states.
				/// </summary>
				public const string DISABLED = "disabled";
				public const string WARMING_UP = "";
				public const string OVERLOAD = "OL";
				public const string NEGATIVE_OVERLOAD = "-OL";

				/// <summary>
				/// Tolerance for the double checks. Scaled sentinels such as -32.767 have no exact
				/// binary form; half the smallest step (0.001) keeps neighbouring values apart.
				/// </summary>
				public const double EPSILON = 0.0005;

				/// <summary>
				/// Determines whether the specified reading represents a disabled reading.
				/// </summary>
				/// <param name="value">The reading.</param>
				/// <returns>A <see cref="Boolean"/>.  True if disabled; false otherwise.</returns>
				public static bool IsDisabled(byte[] peakBytes)
				{
						// This is an exact two-byte match, so arrays of any other length never
						// match. peakBytes must be non-null.
						return peakBytes.Compare(Constants.EventDisabledBytes);
				}

				/// <summary>
				/// Determines whether the specified reading represents a disabled reading.
				/// </summary>
				/// <param name="value">The reading.</param>
				/// <returns>A <see cref="Boolean"/>.  True if disabled; false otherwise.</returns>
				public static bool IsDisabled(this double value)
				{
						// A decoded reading has been divided by 10 once per decimal (0 to 3), so
						// every scale is checked. Disabled with 2 decimals reads -327.67, and a
						// genuine reading of -327.67 is reported as disabled too.
						return Math.Abs(value - Constants.EventDisabledValue) < EPSILON ||
								Math.Abs(value - (Constants.EventDisabledValue / 10.0)) < EPSILON ||
								Math.Abs(value - (Constants.EventDisabledValue / 100.0)) < EPSILON ||
								Math.Abs(value - (Constants.EventDisabledValue / 1000.0)) < EPSILON;
				}

				/// <summary>
				/// Determines whether the specified reading represents a warming up reading.
				/// </summary>
				/// <param name="value">The reading.</param>
				/// <returns>A <see cref="Boolean"/>.  True if warming up; false otherwise.</returns>
				public static bool IsWarmingUp(byte[] peakBytes)
				{
						return peakBytes.Compare(Constants.EventWarmingUpBytes);
				}

				/// <summary>
				/// Determines whether the specified reading represents a warming up reading.
				/// </summary>
				/// <param name="value">The reading.</param>
				/// <returns>A <see cref="Boolean"/>.  True if warming up; false otherwise.</returns>
				public static bool IsWarmingUp(this double value)
				{
						// Warming-up appears as -32766, -3276.6, -327.66 or -32.766, depending on
						// the decimals.
						return Math.Abs(value - Constants.EventWarmingUpValue) < EPSILON
								|| Math.Abs(value - (Constants.EventWarmingUpValue / 10.0)) < EPSILON
								|| Math.Abs(value - (Constants.EventWarmingUpValue / 100.0)) < EPSILON
								|| Math.Abs(value - (Constants.EventWarmingUpValue / 1000.0)) < EPSILON;
				}

				/// <summary>
				/// Determines whether the specified reading represents an overload.
				/// </summary>
				/// <param name="value">The reading.</param>
				/// <returns>A <see cref="Boolean"/> true if overload; false otherwise.</returns>
				public static bool IsOverload(byte[] peakBytes)
				{
						return peakBytes.Compare(Constants.EventOverloadBytes);
				}

				/// <summary>
				/// Determines whether the specified reading represents an overload.
				/// </summary>
				/// <param name="value">The reading.</param>
				/// <returns>A <see cref="Boolean"/> true if overload; false otherwise.</returns>
				public static bool IsOverload(this double value)
				{
						// Overload appears as 32767, 3276.7, 327.67 or 32.767, depending on the
						// decimals.
						return Math.Abs(value - Constants.EventOverloadValue) < EPSILON
								|| Math.Abs(value - (Constants.EventOverloadValue / 10.0)) < EPSILON
								|| Math.Abs(value - (Constants.EventOverloadValue / 100.0)) < EPSILON
								|| Math.Abs(value - (Constants.EventOverloadValue / 1000.0)) < EPSILON;
				}

				/// <summary>
				/// Determines whether the specified reading represents a negative overload.
				/// </summary>
				/// <param name="value">The reading.</param>
				/// <returns>A <see cref="Boolean"/> true if negative overload; false otherwise.</returns>
				public static bool IsNegativeOverload(byte[] peakBytes)
				{
						return peakBytes.Compare(Constants.EventNegativeOverloadBytes);
				}

				/// <summary>
				/// Determines whether the specified reading represents a negative overload.
				/// </summary>
				/// <param name="value">The reading.</param>
				/// <returns>A <see cref="Boolean"/> true if negative overload; false otherwise.</returns>
				public static bool IsNegativeOverload(this double value)
				{
						// Negative overload appears as -32768, -3276.8, -327.68 or -32.768,
						// depending on the decimals.
						return Math.Abs(value - Constants.EventNegativeOverloadValue) < EPSILON
								|| Math.Abs(value - (Constants.EventNegativeOverloadValue / 10.0)) < EPSILON
								|| Math.Abs(value - (Constants.EventNegativeOverloadValue / 100.0)) < EPSILON
								|| Math.Abs(value - (Constants.EventNegativeOverloadValue / 1000.0)) < EPSILON;
				}
		}
}
