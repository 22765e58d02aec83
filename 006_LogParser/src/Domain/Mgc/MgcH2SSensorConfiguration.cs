/*
 * Holds the H2S sensor's configuration, built the same way as the CO one: one disabled flag,
 * standard and TWA/STEL numeric options, and standard readings, under configuration index 1 with
 * ppm, mv and nA/ppm units. Parsing checks the exact byte count and then passes a new default
 * instance plus the data to the base class.
 */
namespace LogParser.Domain.Mgc
{
    using System;
    using System.Collections.Generic;

    using global::LogParser.Interfaces;

    public class MgcH2SSensorConfiguration : SensorConfigurationBase
    {
        private const MgcSensorType SENSOR_TYPE = MgcSensorType.H2S;

        private const string SENSOR_NAME = "H2S";

        private const int OPTIONS_LENGTH = 26;

        private const int READINGS_LENGTH = 7;

        public MgcH2SSensorConfiguration()
            : base(
                configurationIndex: 1, 
                sensorName: "H2S", 
                alarmStatus: new MgcAlarmStatus(), 
                status: true, 
                eventLog: true, 
                restricted: false, 
                concentrationUnits: "ppm", 
                zeroUnits: "mv", 
                sensitivityUnits: "nA/ppm")
        {
            // The disabled flag is the only flag option for this sensor; 0x00 is the bit it
            // reads.
            FlagOption flagOption = new FlagOption("Sensor" + Environment.NewLine + "Disabled", 0x00);
            this.SetFlagOptions(new List<IFlagOption>(new IFlagOption[1] { flagOption }));
            this.SetNumericOptions(NumericOption.GenerateStandardSensorNumericOptions());
            // The TWA/STEL options are added after the standard set, as in the CO configuration.
            // The O2 and LEL configurations skip this call and declare 18 option bytes instead of
            // 26.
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
        /// Options must be exactly 26 bytes and readings exactly 7; either mismatch throws an
        /// ArgumentException with no message.
        /// </summary>
        public override ISensorConfiguration ParseOptions(byte[] data)
        {
            if (data.Length != OPTIONS_LENGTH)
            {
                throw new ArgumentException();
            }

            MgcH2SSensorConfiguration config = new MgcH2SSensorConfiguration();
            return this.ParseOptions(config, data);
        }

        public override ISensorConfiguration ParseReadings(byte[] data)
        {
            if (data.Length != READINGS_LENGTH)
            {
                throw new ArgumentException();
            }

            MgcH2SSensorConfiguration config = new MgcH2SSensorConfiguration();
            return this.ParseReadings(config, data);
        }
    }
}
