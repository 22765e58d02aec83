/*
 * Represents one numeric sensor option, holding a raw integer value and display settings, and
 * builds the standard option lists for sensors. ValueString scales the raw value when a multiplier
 * is set. ToString joins the name, the value and, optionally, the units. The two static methods
 * return fresh lists of options keyed by index.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using LogParser.Interfaces;

namespace LogParser.Domain
{
    public class NumericOption : INumericOption
    {
        #region Constructors
        /// <summary>
        /// This constructor leaves Multiplier at 0, so ValueString prints the raw integer.
        /// </summary>
        public NumericOption(string optionName, byte index, string units, bool showUnits, bool restricted, string numberFormat)
        {
            NumberFormat = numberFormat;
            OptionName = optionName;
            Index = index;
            Units = units;
            ShowUnits = showUnits;
            Restricted = restricted;
        }

        public NumericOption(string optionName, byte index, short multiplier, short decimalPlaces, string units, bool showUnits, bool restricted, string numberFormat)
        {
            NumberFormat = numberFormat;
            OptionName = optionName;
            Index = index;
            Multiplier = multiplier;
            DecimalPlaces = decimalPlaces;
            Units = units;
            ShowUnits = showUnits;
            Restricted = restricted;
        }
        #endregion

        #region Properties
        public short Multiplier { get; private set; }
        public short DecimalPlaces { get; private set; }
        public bool ShowUnits {get; private set; }
        public string OptionName { get; private set; }
        public byte Index { get; private set; }
        public bool Restricted { get; private set; }
        public int Value { get; set; }
        public string Units { get; private set; }

        public string ValueString
        {
            get
            {
                var returnValue = Value.ToString(CultureInfo.InvariantCulture);

                // A positive multiplier divides the raw value, which is then formatted with
                // DecimalPlaces in the current culture's N format. Value 125 with Multiplier 10
                // and one decimal gives 12.5, and 12345 gives 1,234.5 under an English culture.
                // Zero or negative multipliers keep the invariant integer text.
                if (Multiplier > 0)
                {
                    double result = (double)Value / Multiplier;
                    returnValue = string.Format("{0:N" + DecimalPlaces + "}", result);
                }

                return returnValue;
            }
        }

        public string NumberFormat { get; private set; }
        public double ColumnWidth { get; private set; }
        #endregion

        #region Static Methods
        internal static List<INumericOption> GenerateStandardSensorNumericOptions()
        {
            // Indices run 0 to 7 here and 8 to 11 in the TWA/STEL list. Several titles put a line
            // break between their words.
            var calibrationInterval = new NumericOption("Cal" + Environment.NewLine + "Interval", 0, "days", false, false, "0");
            var lastCalibration = new DaysOffsetNumericOption("Last Cal", 1, true, false);
            // Zero and sensitivity are created restricted.
            var zero = new NumericOption("Zero", 2, string.Empty, false, true, "0");
            var sensitivity = new NumericOption("Sensitivity", 3, string.Empty, false, true, "0");
            var bumpInterval = new NumericOption("Bump" + Environment.NewLine + "Interval", 4, "days", false, false, "0");
            var lastBump = new DaysOffsetNumericOption("Last Bump", 5, false, false);
            // Alarm levels use Multiplier 10 with one decimal place, so a stored 15 shows as 1.5.
            var lowAlarm = new NumericOption("LOW" + Environment.NewLine + "Alarm", 6, 10, 1, string.Empty, false, false, "0.0");
            var highAlarm = new NumericOption("HIGH" + Environment.NewLine + "Alarm", 7, 10, 1, string.Empty, false, false, "0.0");

            // Each call builds new instances, so callers can set Value on them without affecting
            // other lists.
            var sensorNumericOptions = new List<INumericOption> { calibrationInterval, lastCalibration, zero, sensitivity, bumpInterval, lastBump, lowAlarm, highAlarm };

            return sensorNumericOptions;
        }

        internal static List<INumericOption> GenerateTwaStelSensorNumericOptions()
        {
            var twaAlarm = new NumericOption("TWA" + Environment.NewLine + "Alarm", 8, 10, 1, string.Empty, false, false, "0.0");
            var stelAlarm = new NumericOption("STEL" + Environment.NewLine + "Alarm", 9, 10, 1, string.Empty, false, false, "0.0");
            var twaInterval = new NumericOption("TWA" + Environment.NewLine + "Interval", 10, "h", false, false, "0");
            var stelInterval = new NumericOption("STEL" + Environment.NewLine + "Interval", 11, "m", false, false, "0");

            var twaStelSensorNumericOptions = new List<INumericOption> { twaAlarm, stelAlarm, twaInterval, stelInterval };

            return twaStelSensorNumericOptions;
        }
        #endregion

        #region Methods
        public override string ToString()
        {
            string returnValue = string.Empty;
            // Units are appended only when ShowUnits is true. None of the NumericOption instances
            // built here set it, so the days unit of the interval options is not printed.
            if (ShowUnits)
            {
                returnValue = " " + Units;
            }

            return string.Format("{0} = {1}{2}", OptionName, ValueString, returnValue);
        }
        #endregion
    }
}
