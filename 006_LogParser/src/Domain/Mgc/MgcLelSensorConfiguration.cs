/*
 * Configures the LEL sensor with three flag options, only the standard numeric options, and a
 * single %LEL reading to one decimal place. Options take 18 bytes and readings 3, and each parse
 * method rejects any other length before passing a new default instance and the data to the base
 * class.
 */
namespace LogParser.Domain.Mgc
{
    using System;
    using System.Collections.Generic;

    using global::LogParser.Interfaces;

    public class MgcLelSensorConfiguration : SensorConfigurationBase
    {
        private const MgcSensorType SENSOR_TYPE = MgcSensorType.LEL;

        private const string SENSOR_NAME = "LEL";

        private const int OPTIONS_LENGTH = 18;

        private const int READINGS_LENGTH = 3;

        /// <summary>
        /// Index 4 matches this class's place in the product's sensor array. The units are %LEL for
        /// concentration, mv for zero and uV/%CH4 for sensitivity.
        /// </summary>
        public MgcLelSensorConfiguration()
            : base(configurationIndex: 4, sensorName: "LEL", alarmStatus: new MgcAlarmStatus(), status: true
                 , eventLog: true, restricted: false, concentrationUnits: "%LEL", zeroUnits: "mv"
                 , sensitivityUnits: "uV/%CH4")
        {
            FlagOption flagOptionDisabled = new FlagOption("Sensor" + Environment.NewLine + "Disabled", 0x00);
            // The Digital flag is restricted, as in the pump and disposable LEL configurations.
            FlagOption flagOptionDigital = new FlagOption("Digital", 0x0F, true);
            FlagOption flagOptionMsha = new FlagOption("MSHA" + Environment.NewLine + "Mode", 0x05);

            // The flags are held in the order given in this list: disabled, then digital, then
            // MSHA mode.
            this.SetFlagOptions(
                new List<IFlagOption>(new IFlagOption[] { flagOptionDisabled, flagOptionDigital, flagOptionMsha }));
            this.SetNumericOptions(NumericOption.GenerateStandardSensorNumericOptions());

            // Unlike CO and H2S, which use the standard readings, LEL has just one reading at
            // index 0, formatted with one decimal place.
            Reading reading = new Reading(index: 0, units: "%LEL", numberFormat: "0.0");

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
            if (data.Length != OPTIONS_LENGTH)
            {
                throw new ArgumentException();
            }

            MgcLelSensorConfiguration config = new MgcLelSensorConfiguration();
            return this.ParseOptions(config, data);
        }

        public override ISensorConfiguration ParseReadings(byte[] data)
        {
            if (data.Length != READINGS_LENGTH)
            {
                throw new ArgumentException();
            }

            MgcLelSensorConfiguration config = new MgcLelSensorConfiguration();
            return this.ParseReadings(config, data);
        }
    }
}
