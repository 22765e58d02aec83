using System;
using System.Collections.Generic;

using LogParser.Interfaces;

namespace LogParser.Domain.MgcPump
{
    /// <summary>
    /// The sensor configuration used to parse the LEL sensor.
    /// </summary>
    public class MgcPumpLelSensorConfiguration : SensorConfigurationBase
    {
        /// <summary>
        /// LEL uses the pump sensor type numbering, but its default alarm status is the Mgc type.
        /// ProductMgcPump replaces the reading alarm status with the pump type.
        /// </summary>
        private const MgcPumpSensorType SENSOR_TYPE = MgcPumpSensorType.LEL;
        private const string SENSOR_NAME = "LEL";
        /// <summary>
        /// The options block is 18 bytes and holds the flags plus the standard numeric sensor
        /// options.
        /// </summary>
        private const int OPTIONS_LENGTH = 18;
        private const int READINGS_LENGTH = 3;

        /// <summary>
        /// Initializes a new instance of the <see cref="MgcPumpLelSensorConfiguration"/> class.
        /// </summary>
        public MgcPumpLelSensorConfiguration()
            : base((int)SENSOR_TYPE, SENSOR_NAME, new Mgc.MgcAlarmStatus(), true, true, false, "%LEL", "mv", "uV/%CH4")
        {
            // Flag numbers are bit positions in the options data. Flags marked true here are built
            // with an extra argument that the plain flags do not take.
            var opt1 = new FlagOption("Sensor" + Environment.NewLine + "Disabled", 0);
            var opt2 = new FlagOption("Digital", 15, true);
            var opt3 = new FlagOption("MSHA Mode", 5, true);
            this.SetFlagOptions(new List<IFlagOption> { opt1, opt2, opt3 });

            // This uses the shared standard numeric option set, so this options layout depends on
            // that set matching the 18-byte length.
            this.SetNumericOptions(NumericOption.GenerateStandardSensorNumericOptions());

            // There is one reading at offset 0, shown in %LEL with one decimal place.
            var reading = new Reading(0, "%LEL", "0.0");
            this.SetReadings(new List<IReading> { reading });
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
            // Any block that is not exactly 18 bytes throws instead of being partly parsed.
            if (data.Length != OPTIONS_LENGTH)
            {
                throw new ArgumentException();
            }

            var ret = new MgcPumpLelSensorConfiguration();
            return ParseOptions(ret, data);
        }

        /// <summary>
        /// Parses a readings block for this sensor configuration.
        /// </summary>
        /// <param name="data">The readings block bytes.</param>
        /// <returns>A sensor configuration object.</returns>
        public override ISensorConfiguration ParseReadings(byte[] data)
        {
            if (data.Length != READINGS_LENGTH)
            {
                throw new ArgumentException();
            }

            // A fresh instance receives the parsed readings.
            var ret = new MgcPumpLelSensorConfiguration();
            return ParseReadings(ret, data);
        }

        #endregion
    }
}
