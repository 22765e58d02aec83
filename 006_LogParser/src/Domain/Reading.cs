/*
 * One sensor reading channel, holding an index, units and a value, rendered either as a status
 * marker or as a number.
 */
using System.Collections.Generic;
using LogParser.Interfaces;
using LogParser.Utilities;

namespace LogParser.Domain
{
    public class Reading : IReading
    {
        public Reading(byte index, string units, string numberFormat)
        {
            Units = units;
            Index = index;
            NumberFormat = numberFormat;
        }

        public byte Index { get; private set; }
        public double Value { get; set; }
        public string Units { get; private set; }
        public string NumberFormat { get; private set; }
        public double ColumnWidth { get; private set; }

        public string ToReadingString(int decimalPlaces)
        {
            string returnValue;

            // Special values are tested before formatting, in this order, so disabled, warming-up
            // and overload states never print as numbers.
            if (Value.IsDisabled())
            {
                returnValue = "disabled";
            }
            else if (Value.IsWarmingUp())
            {
                returnValue = "";
            }
            else if (Value.IsOverload())
            {
                returnValue = "OL";
            }
            else if (Value.IsNegativeOverload())
            {
                returnValue = "-OL";
            }
            else
            {
                string numberFormat = string.Empty;
                // Positive decimal places use the current culture's N format, so 12.345 with 2
                // gives 12.35. Zero or fewer use default formatting, so 12.345 with 0 stays
                // 12.345.
                if (decimalPlaces > 0)
                {
                    numberFormat = "{0:N" + decimalPlaces + "}";
                }
                else
                {
                    numberFormat = "{0}";
                }

                returnValue = string.Format(numberFormat, Value);
            }

            return returnValue;
        }

        /// <summary>
        /// Concentration, TWA and STEL at indices 0 to 2, each a new instance.
        /// </summary>
        internal static List<IReading> GenerateStandardSensorReadings()
        {
            var concentration = new Reading(0, "ppm", "0.0");
            var twa = new Reading(1, "TWA", "0.0");
            var stel = new Reading(2, "STEL", "0.0");

            var readings = new List<IReading> {concentration, twa, stel};

            return readings;
        }
    }
}
