using System;

namespace LogParser.Domain
{
    /// <summary>
    /// Is a Numeric option where the value is shown as if subtracted from the datetime passed in.
    /// </summary>
    /// <seealso cref="LogParser.Domain.NumericOption" />
    public class DaysOffsetNumericOption : NumericOption
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DaysOffsetNumericOption" /> class.
        /// </summary>
        /// <param name="optionName">Name of the option.</param>
        /// <param name="index">The index.</param>
        /// <param name="showUnits">if set to <c>true</c> [show units].</param>
        /// <param name="restricted">if set to <c>true</c> [is restricted].</param>
        public DaysOffsetNumericOption(string optionName, byte index, bool showUnits, bool restricted)
            : base(optionName, index, "days", showUnits, restricted, "yyyy-MM-dd")
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DaysOffsetNumericOption" /> class.
        /// </summary>
        /// <param name="optionName">Name of the option.</param>
        /// <param name="index">The index.</param>
        /// <param name="multiplier">The multiplier.</param>
        /// <param name="decimalPlaces">The decimal places.</param>
        /// <param name="showUnits">if set to <c>true</c> [show units].</param>
        /// <param name="restricted">if set to <c>true</c> [is restricted].</param>
        public DaysOffsetNumericOption(string optionName, byte index, Int16 multiplier, Int16 decimalPlaces, bool showUnits, bool restricted)
            : base(optionName, index, multiplier, decimalPlaces, "days", showUnits, restricted, "yyyy-MM-dd")
        {
        }

        /// <summary>
        /// Gets the last date.
        /// </summary>
        /// <param name="recordDateTime">The record date time.</param>
        /// <returns>DateTime.</returns>
        public DateTime GetLastDateTime(DateTime recordDateTime)
        {
            // The value is a number of days counted back from the record date. For example, 30
            // days before 2020-03-31 gives 2020-03-01.
            return recordDateTime.AddDays(Value*-1);
        }
    }
}
