using System;
using System.Globalization;
using LogParser.Interfaces;

namespace LogParser.Domain
{
    /// <summary>
    /// An option whose value is shown as a member of an enumeration.
    /// </summary>
    /// <seealso cref="LogParser.Interfaces.INumericOption" />
    public class EnumOption<T> : INumericOption
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EnumOption{T}"/> class.
        /// </summary>
        /// <param name="optionName">Name of the option.</param>
        /// <param name="index">The index.</param>
        /// <param name="restricted">if set to <c>true</c> [restricted].</param>
        public EnumOption(string optionName, byte index, bool restricted)
        {
            OptionName = optionName;
            Index = index;
            // Enum options are not scaled, formatted or given units, so these fields stay neutral.
            Multiplier = 0;
            DecimalPlaces = 0;
            Units = string.Empty;
            ShowUnits = false;
            Restricted = restricted;
            NumberFormat = string.Empty;
        }
        /// <summary>
        /// Gets the multiplier.
        /// </summary>
        /// <value>The multiplier.</value>
        public Int16 Multiplier { get; private set; }

        /// <summary>
        /// Gets the decimal places.
        /// </summary>
        /// <value>The decimal places.</value>
        public Int16 DecimalPlaces { get; private set; }

        /// <summary>
        /// Gets a value indicating whether [show units].
        /// </summary>
        /// <value><c>true</c> if [show units]; otherwise, <c>false</c>.</value>
        public bool ShowUnits { get; private set; }

        /// <summary>
        /// Gets the name of the option.
        /// </summary>
        /// <value>The name of the option.</value>
        public string OptionName { get; private set; }

        /// <summary>
        /// Gets the index.
        /// </summary>
        /// <value>The index.</value>
        public byte Index { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the sensor is restricted
        /// and the option cannot be changed in the Control Software.
        /// This means that the option when listed in Restricted Mode
        /// will show N/A.
        /// </summary>
        /// <value>
        /// <c>true</c> if the sensor is restricted; otherwise, <c>false</c>.
        /// </value>
        public bool Restricted { get; private set; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public int Value { get; set; }

        /// <summary>
        /// Gets the units.
        /// </summary>
        /// <value>The units.</value>
        public string Units { get; private set; }

        /// <summary>
        /// Gets the value string.
        /// </summary>
        /// <value>The value string.</value>
        public string ValueString
        {
            get
            {
                // When T is an enum, the member name is shown; any other T shows the plain number.
                if (typeof (T).IsEnum)
                {
                    // A value with no matching member prints as its number, through the enum's own
                    // ToString.
                    return ((T) Enum.ToObject(typeof (T), Value)).ToString();
                }
                return Value.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Gets the number format.
        /// </summary>
        /// <value>The number format.</value>
        public string NumberFormat { get; private set; }

        /// <summary>
        /// Gets the width of the column.
        /// </summary>
        /// <value>The width of the column.</value>
        public double ColumnWidth { get; private set; }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents this instance.</returns>
        public override string ToString()
        {
            // For example, "Mode = Auto" for an enum member, or "Mode = 7" for an unmatched value.
            return string.Format("{0} = {1}", OptionName, ValueString);
        }
    }
}
