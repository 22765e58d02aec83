using System;
using System.Collections.Generic;

using LogParser.Interfaces;

namespace LogParser.Domain.MgcPump
{
    /// <summary>
    /// The sensor configuration used to parse the Pump sensor.
    /// </summary>
    public class MgcPumpSensorConfiguration : SensorConfigurationBase
    {
        private const MgcPumpSensorType SENSOR_TYPE = MgcPumpSensorType.Pump;
        private const string SENSOR_NAME = "Pump";
        /// <summary>
        /// Options length is 0 because the pump has no options, and ParseOptions ignores its input.
        /// </summary>
        private const int OPTIONS_LENGTH = 0;
        /// <summary>
        /// Although there are no defined readings, a 1-byte readings block is still required and
        /// checked.
        /// </summary>
        private const int READINGS_LENGTH = 1;

        /// <summary>
        /// Initializes a new instance of the <see cref="MgcPumpSensorConfiguration"/> class.
        /// </summary>
        public MgcPumpSensorConfiguration()
            : base((int)SENSOR_TYPE, SENSOR_NAME, new MgcPumpAlarmStatus(), true, false, false, string.Empty, string.Empty, string.Empty)
        {
            //pump sensor has no readings. so empty readings
            this.SetReadings(new List<IReading>());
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
            // pump sensor has no options - so just return an empty object
            return new MgcPumpSensorConfiguration();
        }

        /// <summary>
        /// Parses a readings block for this sensor configuration.
        /// </summary>
        /// <param name="data">The readings block bytes.</param>
        /// <returns>A sensor configuration object.</returns>
        public override ISensorConfiguration ParseReadings(byte[] data)
        {
            // A block of any length other than 1 throws, even though no readings are extracted
            // from it.
            if (data.Length != READINGS_LENGTH)
            {
                throw new ArgumentException();
            }

            // The result has an empty readings list, as set in the constructor.
            var ret = new MgcPumpSensorConfiguration();
            return ParseReadings(ret, data);
        }

        #endregion
    }
}
