using System;
using LogParser.Interfaces;
using LogParser.Utilities;

namespace LogParser.Domain
{
    /// <summary>
    /// Represents the options of a sensor in the Data Log.
    /// </summary>
    /// <seealso cref="LogParser.Interfaces.DataLogRecordBase" />
    public class DataLogSensorOptions : DataLogRecordBase
    {
        /// <summary>
        /// The range identifier (e.g. most significant 4 bits).
        /// </summary>
        public const byte RangeIdentifier = 2;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataLogSensorOptions" /> class.
        /// </summary>
        /// <param name="sensorConfiguration">The record bytes from the log.</param>
        /// <param name="originalBytes">The original bytes from the log that make up this record.</param>
        public DataLogSensorOptions(ISensorConfiguration sensorConfiguration, byte[] originalBytes)
        {
            SensorConfiguration = sensorConfiguration;
            // The record is one identifier byte plus the options bytes.
            Length = sensorConfiguration.OptionsLength + 1;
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
        /// <param name="firstByte">The first byte of the potential data log sensor options.</param>
        /// <returns>
        ///   <c>true</c> if this instance is a data log sensor options; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsDataLogSensorOptions(byte firstByte)
        {
            return IsDataLogSensorRecord(firstByte, RangeIdentifier);
        }

        /// <summary>
        /// Parses the specified data block.
        /// </summary>
        /// <param name="dataBlock">The data block.</param>
        /// <param name="index">The index.</param>
        /// <param name="configurationBlock">The configuration block.</param>
        /// <returns>DataLogSensorOptions.</returns>
        public static DataLogSensorOptions Parse(byte[] dataBlock, int index, IProduct configurationBlock)
        {
            // The low bits of the first byte pick the sensor by its position in the configuration.
            var recordIdentifier = GetRecordIdentifier(dataBlock[index]);
            try
            {
                // An out-of-range sensor number or a short block throws, and the catch turns that
                // into null.
                var sensorConfig = configurationBlock.SensorConfigurations[recordIdentifier];

                var numBytesToRead = sensorConfig.OptionsLength;
                var originalBytes = new byte[numBytesToRead];
                Buffer.BlockCopy(dataBlock, index + 1, originalBytes, 0, numBytesToRead);

                // The result of ParseOptions is stored, not sensorConfig; a null result also
                // yields null.
                var newOptionSensorConfig = sensorConfig.ParseOptions(originalBytes);
                if (newOptionSensorConfig != null)
                {
                    return new DataLogSensorOptions(newOptionSensorConfig, originalBytes);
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
            // Options are shown in full, including restricted ones, by default.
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
            return SensorConfiguration.OptionsToString(showRestricted);
        }
    }
}
