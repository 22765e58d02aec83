using System;
using System.Collections.Generic;

using LogParser.Interfaces;

namespace LogParser.Domain.MgcDisposable
{
    /// <summary>
    /// The sensor configuration used to parse the LEL sensor.
    /// </summary>
    public class MgcDisposableLelSensorConfiguration : SensorConfigurationBase
    {
        /// <summary>
        /// This matches the pump LEL layout but is keyed by the disposable sensor type numbering.
        /// </summary>
        private const MgcDisposableSensorType SENSOR_TYPE = MgcDisposableSensorType.LEL;
        private const string SENSOR_NAME = "LEL";
        /// <summary>
        /// The options block is 18 bytes, holding the flags plus the standard numeric options.
        /// </summary>
        private const int OPTIONS_LENGTH = 18;
        private const int READINGS_LENGTH = 3;

        /// <summary>
        /// Initializes a new instance of the <see cref="MgcDisposableLelSensorConfiguration"/> class.
        /// </summary>
        public MgcDisposableLelSensorConfiguration()
            : base((int)SENSOR_TYPE, SENSOR_NAME, new Mgc.MgcAlarmStatus(), true, true, false, "%LEL", "mv", "uV/%CH4")
        {
            // Flag numbers are bit positions in the options data. Flags marked true use the
            // constructor that takes the extra argument.
            var opt1 = new FlagOption("Sensor" + Environment.NewLine + "Disabled", 0);
            var opt2 = new FlagOption("Digital", 15, true);
            var opt3 = new FlagOption("MSHA Mode", 5, true);
            this.SetFlagOptions(new List<IFlagOption> { opt1, opt2, opt3 });

            // The shared numeric option set must fit the 18-byte options length.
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
            // A block that is not exactly 18 bytes throws instead of being partly parsed.
            if (data.Length != OPTIONS_LENGTH)
            {
                throw new ArgumentException();
            }

            var ret = new MgcDisposableLelSensorConfiguration();
            return ParseOptions(ret, data);
        }

        /// <summary>
        /// Parses a readings block for this sensor configuration.
        /// </summary>
        /// <param name="data">The readings block bytes.</param>
        /// <returns>A sensor configuration object.</returns>
        public override ISensorConfiguration ParseReadings(byte[] data)
        {
            // Readings must be exactly 3 bytes.
            if (data.Length != READINGS_LENGTH)
            {
                throw new ArgumentException();
            }

            // A fresh instance receives the parsed readings, so this template is not changed.
            var ret = new MgcDisposableLelSensorConfiguration();
            return ParseReadings(ret, data);
        }

        #endregion
    }
}
