/*
 * Defines the CO sensor's configuration: one disabled flag, the standard numeric options plus the
 * TWA/STEL set, and the standard readings. Each parse method checks the exact byte count first,
 * then hands a newly built default instance and the bytes to the base class overload.
 */
namespace LogParser.Domain.Mgc
{
    using System;
    using System.Collections.Generic;

    using global::LogParser.Interfaces;

    public class MgcCoSensorConfiguration : SensorConfigurationBase
    {
        private const MgcSensorType SENSOR_TYPE = MgcSensorType.CO;

        private const string SENSOR_NAME = "CO";

        /// <summary>
        /// Options are 26 bytes here, against 18 for the O2 and LEL configurations, which do not
        /// add the TWA/STEL options.
        /// </summary>
        private const int OPTIONS_LENGTH = 26;

        private const int READINGS_LENGTH = 7;

        /// <summary>
        /// Configuration index 2 matches this class's position in the product's sensor array.
        /// </summary>
        public MgcCoSensorConfiguration()
            : base(configurationIndex: 2, sensorName: "CO", alarmStatus: new MgcAlarmStatus(), status: true
                 , eventLog: true, restricted: false, concentrationUnits: "ppm", zeroUnits: "mv"
                 , sensitivityUnits: "nA/ppm")
        {
            // The newline in the label is for a two-line display; 0x00 is the bit this option
            // tests.
            FlagOption flagOption = new FlagOption("Sensor" + Environment.NewLine + "Disabled", 0x00);
            this.SetFlagOptions(new List<IFlagOption>(new IFlagOption[1] { flagOption }));
            this.SetNumericOptions(NumericOption.GenerateStandardSensorNumericOptions());
            this.AddNumericOptions(NumericOption.GenerateTwaStelSensorNumericOptions());
            this.SetReadings(Reading.GenerateStandardSensorReadings());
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
        /// A wrong length throws an ArgumentException with no message, before any instance is
        /// built.
        /// </summary>
        public override ISensorConfiguration ParseOptions(byte[] data)
        {
            if (data.Length != OPTIONS_LENGTH)
            {
                throw new ArgumentException();
            }

            MgcCoSensorConfiguration config = new MgcCoSensorConfiguration();
            return this.ParseOptions(config, data);
        }

        /// <summary>
        /// Readings must be exactly seven bytes, the same as for H2S.
        /// </summary>
        public override ISensorConfiguration ParseReadings(byte[] data)
        {
            if (data.Length != READINGS_LENGTH)
            {
                throw new ArgumentException();
            }

            MgcCoSensorConfiguration config = new MgcCoSensorConfiguration();
            return this.ParseReadings(config, data);
        }
    }
}
