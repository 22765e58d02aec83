using System;
using System.Collections.Generic;

using LogParser.Domain.Mgc;
using LogParser.Interfaces;

namespace LogParser.Domain.MgcPump
{
    /// <summary>
    /// The sensor configuration used to parse the Unit sensor.
    /// </summary>
    public class MgcPumpUnitSensorConfiguration : SensorConfigurationBase
    {
        /// <summary>
        /// This shares the Device type code, so Unit-sensor events print without a sensor prefix.
        /// </summary>
        private const MgcPumpSensorType SENSOR_TYPE = MgcPumpSensorType.Device;
        private const string SENSOR_NAME = "Unit";
        /// <summary>
        /// The options block is 4 bytes, the same as the non-pump Unit.
        /// </summary>
        private const int OPTIONS_LENGTH = 4;
        private const int READINGS_LENGTH = 1;

        /// <summary>
        /// Initializes a new instance of the <see cref="MgcPumpUnitSensorConfiguration"/> class.
        /// </summary>
        public MgcPumpUnitSensorConfiguration()
            : base((int)SENSOR_TYPE, SENSOR_NAME, new MgcPumpAlarmStatus(), true, false, false, string.Empty, string.Empty, string.Empty)
        {
            // set the unit sensor flags
            var opt2 = new FlagOption("SAFE", 0);
            // Flag numbers are bit positions. Bit 6 carries Pump Test here, and bits 5 and 9 are
            // not shown for this model.
            var opt3 = new FlagOption("Dock" + Environment.NewLine + "Lock", 1);
            var opt4 = new FlagOption("Self-test" + Environment.NewLine + "Lock", 3);
            var opt5 = new FlagOption("Maintenance" + Environment.NewLine + "Notification", 4);
            var opt7 = new FlagOption("LEL by-vol" + Environment.NewLine + "Display", 7);
            var opt8 = new FlagOption("TWA" + Environment.NewLine + "method", 12, "OSHA", "ACGIH");
            var opt9 = new FlagOption("Auto-zero", 13);
            var opt10 = new FlagOption("Latching" + Environment.NewLine + "Alarms", 15);

            //only combo models
            var opt6 = new FlagOption("Pump" + Environment.NewLine + "Test", 6);
            // Display order puts Pump Test between Maintenance and LEL by-vol.
            this.SetFlagOptions(new List<IFlagOption> { opt2, opt3, opt4, opt5, opt6, opt7, opt8, opt9, opt10 });

            // set the unit sensor options
            var opt11 = new EnumOption<MgcLanguages>("Language", 0, false);
            // Language is read as an enum at offset 0.
            this.SetNumericOptions(new List<INumericOption> { opt11 });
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
            // Wrong-sized options blocks throw.
            if (data.Length != OPTIONS_LENGTH)
            {
                throw new ArgumentException();
            }

            var ret = new MgcPumpUnitSensorConfiguration();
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

            // Parsing fills a new instance instead of this template.
            var ret = new MgcPumpUnitSensorConfiguration();
            return ParseReadings(ret, data);
        }

        #endregion
    }
}
