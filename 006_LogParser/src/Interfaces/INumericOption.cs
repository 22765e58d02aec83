using System;

namespace LogParser.Interfaces
{
    /// <summary>
    /// The integer (or other number type, long, double, or decimal) value
    /// used to encode sensor configuration information is used by THE MGC when
    /// there is a numeric value, such as a pressure, the time, a fault code,
    /// or calibration gas value. Each type of value can be encoded differently.
    /// This is an interface for all these different encoding systems that
    /// might be adopted when encoding a value.  There
    /// are different implementations of this interface to handle specific
    /// numeric options (one for number of bytes, big endian, one for microseconds,
    /// etc.
    /// </summary>
    public interface INumericOption
    {
        /// <summary>Field name for configuration data</summary>
        string OptionName { get; }
        /// <summary>Is index position in byte array</summary>
        byte Index { get; }
        /// <summary>
        /// Tells whether values should be sent through restricted channel if
        /// one exists.
        /// </summary>
        bool Restricted { get; }
        /// <summary>The parsed numeric value.</summary>
        /// <remarks>
        /// The data could be encoded in such a way that it takes one number to 
        /// interpret/convert it to something that makes sense to the user. For
        /// example the pressure might require an integer conversion of the hex pressure value.
        /// </remarks>
        int Value { get; set; }
        /// <summary>If units are shown, this is the string they are shown as.</summary>
        string Units { get; }
        /// <summary>
        /// When the value is to be parsed, the byte value may be
        /// (in the case of pressure for MGC) divided by 2 to get
        /// a number with one decimal place. DecimalPlaces would
        /// be set to 1 to accommodate this.
        /// </summary>
        short DecimalPlaces { get; }
        /// <summary>Tells whether the units are to be shown when ValueString is constructed.</summary>
        bool ShowUnits { get; }
        /// <summary>Multiplier used to calculate the Value from some other value.</summary>
        short Multiplier { get; }
        /// <summary>The Value as parsed and formatted to show it as it appears in data storage.</summary>
        string ValueString { get; }
        /// <summary>Numeric format as would be shown in Excel.</summary>
        string NumberFormat { get; }
    }
}
