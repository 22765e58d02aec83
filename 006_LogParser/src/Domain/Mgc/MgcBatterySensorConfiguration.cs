/*
 * Describes the battery channel as a sensor configuration: a single volts reading to three
 * decimals, two option bytes and three reading bytes, with parsing that builds a new default
 * instance for each call.
 */
namespace LogParser.Domain.Mgc
{
    using System;
    using System.Collections.Generic;

    using global::LogParser.Interfaces;

    public class MgcBatterySensorConfiguration : SensorConfigurationBase
    {
        private const MgcSensorType SENSOR_TYPE = MgcSensorType.Battery;

        private const string SENSOR_NAME = "Battery";

        private const int OPTIONS_LENGTH = 2;

        private const int READINGS_LENGTH = 3;

        /// <summary>
        /// In order, the base arguments are configuration index 5, the name, an alarm status, then
        /// status and event log off, restricted on, and all three unit strings empty.
        /// </summary>
        public MgcBatterySensorConfiguration()
            : base(5, "Battery", new MgcAlarmStatus(), false, false, true, string.Empty, string.Empty, string.Empty)
        {
            Reading reading = new Reading(index: 0, units: "Volts", numberFormat: "0.000");
            this.SetReadings(new List<IReading>(new IReading[] { reading }));
        }

        public override int OptionsLength
        {
            get
            {
                return OPTIONS_LENGTH;
            }
        }

        public override int ReadingsLength
        {
            get
            {
                return READINGS_LENGTH;
            }
        }

        public override ISensorConfiguration ParseOptions(byte[] data)
        {
            return new MgcBatterySensorConfiguration();
        }

        /// <summary>
        /// Exactly three bytes are accepted; any other length throws an ArgumentException with no
        /// message.
        /// </summary>
        public override ISensorConfiguration ParseReadings(byte[] data)
        {
            if (data.Length != READINGS_LENGTH)
            {
                throw new ArgumentException();
            }

            MgcBatterySensorConfiguration config = new MgcBatterySensorConfiguration();
            return this.ParseReadings(config, data);
        }
    }
}
