/*
 * Describes the O2 sensor at configuration index 3: one disabled flag, the standard numeric
 * options and a single %O2 reading. Options span 18 bytes and readings 3. Each parse method throws
 * an ArgumentException on any other length, then passes a new default instance and the data to the
 * base class.
 */
namespace LogParser.Domain.Mgc
{
    using System;
    using System.Collections.Generic;

    using global::LogParser.Interfaces;

    public class MgcO2SensorConfiguration : SensorConfigurationBase
    {
        private const MgcSensorType SENSOR_TYPE = MgcSensorType.O2;

        private const string SENSOR_NAME = "O2";

        private const int OPTIONS_LENGTH = 18;

        private const int READINGS_LENGTH = 3;

        /// <summary>
        /// Zero units are left empty here, while the other gas sensors pass mv; sensitivity is
        /// given as uA/%02.
        /// </summary>
        public MgcO2SensorConfiguration()
            : base(configurationIndex: 3, sensorName: "O2", alarmStatus: new MgcAlarmStatus(), status: true
                 , eventLog: true, restricted: false, concentrationUnits: "%O2", zeroUnits: string.Empty
                 , sensitivityUnits: "uA/%02")
        {
            FlagOption flagOption = new FlagOption("Sensor" + Environment.NewLine + "Disabled", 0x00);
            this.SetFlagOptions(new List<IFlagOption>(new IFlagOption[1] { flagOption }));
            this.SetNumericOptions(NumericOption.GenerateStandardSensorNumericOptions());

            // Reading index 0 is shown as percent O2 with one decimal place.
            Reading reading = new Reading(index: 0, units: "%O2", numberFormat: "0.0");
            this.SetReadings(new List<IReading>(new IReading[1] { reading }));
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

        /// <summary>
        /// Options must be exactly 18 bytes, so a 26-byte block of the kind CO and H2S take is
        /// rejected.
        /// </summary>
        public override ISensorConfiguration ParseOptions(byte[] data)
        {
            if (data.Length != OPTIONS_LENGTH)
            {
                throw new ArgumentException();
            }

            MgcO2SensorConfiguration config = new MgcO2SensorConfiguration();
            return this.ParseOptions(config, data);
        }

        public override ISensorConfiguration ParseReadings(byte[] data)
        {
            if (data.Length != READINGS_LENGTH)
            {
                throw new ArgumentException();
            }

            MgcO2SensorConfiguration config = new MgcO2SensorConfiguration();
            return this.ParseReadings(config, data);
        }
    }
}
