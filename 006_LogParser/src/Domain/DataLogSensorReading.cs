using System;
using LogParser.Interfaces;
using LogParser.Utilities;

namespace LogParser.Domain
{
    /// <summary>
    /// Represents the readings of a sensor in the Data Log.
    /// </summary>
    /// <seealso cref="LogParser.Interfaces.DataLogRecordBase" />
    public class DataLogSensorReading : DataLogRecordBase
    {
        /// <summary>
        /// The range identifier (e.g. most significant 4 bits).
        /// </summary>
        public const byte RangeIdentifier = 4;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataLogSensorReading" /> class.
        /// </summary>
        /// <param name="sensorConfiguration">The record bytes from the log.</param>
        /// <param name="originalBytes">The original bytes from the log that make up this record.</param>
        public DataLogSensorReading(ISensorConfiguration sensorConfiguration, byte[] originalBytes)
        {
            SensorConfiguration = sensorConfiguration;
            // The record is one identifier byte plus the readings bytes.
            Length = sensorConfiguration.ReadingsLength + 1;
            OriginalBytes = originalBytes;
        }

        /// <summary>
        /// Gets the sensor configuration.
        /// </summary>
        /// <value>
        /// The sensor configuration.
        /// </value>
        public ISensorConfiguration SensorConfiguration { get; private set; }

        /// <summary>
        /// Determines whether this instance is a data log sensor options.
        /// </summary>
        /// <param name="firstByte">The first byte of the potential data log sensor reading.</param>
        /// <returns>
        ///   <c>true</c> if this instance is a data log sensor options; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsDataLogSensorReading(byte firstByte)
        {
            return IsDataLogSensorRecord(firstByte, RangeIdentifier);
        }

        /// <summary>
        /// Parses the specified data block.
        /// </summary>
        /// <param name="dataBlock">The data block.</param>
        /// <param name="index">The index.</param>
        /// <param name="configurationBlock">The configuration block.</param>
        /// <returns>DataLogSensorReading.</returns>
        public static DataLogSensorReading Parse(byte[] dataBlock, int index, IProduct configurationBlock)
        {
            // The low bits of the first byte select the sensor by its index in the configuration.
            var recordIdentifier = GetRecordIdentifier(dataBlock[index]);
            try
            {
                // An unknown sensor number or a truncated block throws, and the method returns
                // null.
                var sensorConfiguration = configurationBlock.SensorConfigurations[recordIdentifier];

                var numBytesToRead = sensorConfiguration.ReadingsLength;
                var originalBytes = new byte[numBytesToRead];
                Buffer.BlockCopy(dataBlock, index + 1, originalBytes, 0, numBytesToRead);

                // The configuration that carries the readings is kept; a null result yields null.
                var sensorConfigWithReading = sensorConfiguration.ParseReadings(originalBytes);
                if (sensorConfigWithReading != null)
                {
                    return new DataLogSensorReading(sensorConfigWithReading, originalBytes);
                }
            }
            catch (Exception)
            {
                //Couds mean too many bytes Declared
                //Fall through
            }
            return null;
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // Readings are shown including restricted values by default.
            return ToString(true);
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString(bool showRestricted)
        {
            return SensorConfiguration.ReadingsToString(showRestricted);
        }
    }
}
