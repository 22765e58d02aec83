namespace LogParser.Interfaces
{
    /// <summary>
    /// Interface for classes the represent reading values within records.
    /// </summary>
    public interface IReading
    {
        /// <summary>
        /// Index is the reading's position in the readings data. ToReadingString applies the given
        /// number of decimal places.
        /// </summary>
        byte Index { get; }
        double Value { get; set; }
        string Units { get; }
        string NumberFormat { get; }
        /// <summary>Builds reading string given number of decimal places to use.</summary>
        string ToReadingString(int decimalPlaces);

    }
}
