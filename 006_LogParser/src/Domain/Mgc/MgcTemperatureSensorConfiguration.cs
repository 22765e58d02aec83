using System;
using System.Collections.Generic;

using LogParser.Interfaces;

namespace LogParser.Domain.Mgc
{
    /// <summary>
    /// The sensor configuration used to parse the Temperature sensor.
    /// </summary>
    public class MgcTemperatureSensorConfiguration : SensorConfigurationBase
    {
        /// <summary>
        /// The temperature sensor expects an options length of 2, but its options are never read.
        /// </summary>
        private const MgcSensorType SENSOR_TYPE = MgcSensorType.Temperature;
        private const string SENSOR_NAME = "Temp";
        private const int OPTIONS_LENGTH = 2;
        /// <summary>
        /// The readings block is 3 bytes and yields the single temperature reading defined in the
        /// constructor.
        /// </summary>
        private const int READINGS_LENGTH = 3;

        /// <summary>
        /// Initializes a new instance of the <see cref="MgcTemperatureSensorConfiguration"/> class.
        /// </summary>
        public MgcTemperatureSensorConfiguration()
            : base((int)SENSOR_TYPE, SENSOR_NAME, new MgcAlarmStatus(), false, false, false, string.Empty, string.Empty, string.Empty)
        {
            // There is one reading at offset 0, shown in degrees C with no decimal places.
            var reading = new Reading(0, "deg C", "0");
            SetReadings(new List<IReading> { reading });
        }

        #region IConfigurationBase Membership

        /// <summary>
        /// Gets the length of the options block for this sensor configuration.
        /// </summary>
        public override int OptionsLength => OPTIONS_LENGTH;

        /// <summary>
        /// Gets the length of the readings block for this sensor configuration.
        /// </summary>
        public override int ReadingsLength => READINGS_LENGTH;

        /// <summary>
        /// Parses an options block for this sensor configuration.
        /// </summary>
        /// <param name="data">The options block bytes.</param>
        /// <returns>A sensor configuration object.</returns>
        public override ISensorConfiguration ParseOptions(byte[] data)
        {
            // temperature detects doesn't actually have options, so
            // we'll just return an empty object
            return new MgcTemperatureSensorConfiguration();
        }

        /// <summary>
        /// Parses a readings block for this sensor configuration.
        /// </summary>
        /// <param name="data">The readings block bytes.</param>
        /// <returns>A sensor configuration object.</returns>
        public override ISensorConfiguration ParseReadings(byte[] data)
        {
            // Readings must be exactly 3 bytes, while options of any length are accepted and
            // ignored.
            if (data.Length != READINGS_LENGTH)
            {
                throw new ArgumentException();
            }

            // A new instance receives the parsed readings, leaving this template unchanged.
            var ret = new MgcTemperatureSensorConfiguration();
            return ParseReadings(ret, data);
        }

        #endregion
    }
}
