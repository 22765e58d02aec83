using System;
using System.Collections.Generic;

using LogParser.Interfaces;

namespace LogParser.Domain.Mgc
{
    /// <summary>
    /// The sensor configuration used to parse the Unit sensor.
    /// </summary>
    public class MgcUnitSensorConfiguration : SensorConfigurationBase
    {
        /// <summary>
        /// The Unit sensor reuses the Device sensor type code, so it is matched by that number
        /// rather than by a dedicated type.
        /// </summary>
        private const MgcSensorType SENSOR_TYPE = MgcSensorType.Device;
        private const string SENSOR_NAME = "Unit";
        /// <summary>
        /// Options blocks for this sensor must be exactly 4 bytes; ParseOptions rejects any other
        /// length.
        /// </summary>
        private const int OPTIONS_LENGTH = 4;
        /// <summary>
        /// The readings block is a single byte; any other length is rejected by ParseReadings.
        /// </summary>
        private const int READINGS_LENGTH = 1;

        /// <summary>
        /// Initializes a new instance of the <see cref="MgcUnitSensorConfiguration"/> class.
        /// </summary>
        public MgcUnitSensorConfiguration()
            : base((int)SENSOR_TYPE, SENSOR_NAME, new MgcAlarmStatus(), true, false, false, string.Empty, string.Empty, string.Empty)
        {
            // set the unit sensor flags
            var opt1 = new FlagOption("MSHA" + Environment.NewLine + "HW", 9);
            // Each flag's number is its bit position in the options block, and several positions
            // are left unassigned here, such as 2, 6, 8, 10, 11 and 14.
            var opt2 = new FlagOption("SAFE", 0);
            var opt3 = new FlagOption("Dock" + Environment.NewLine + "Lock", 1);
            var opt4 = new FlagOption("Self-test" + Environment.NewLine + "Lock", 3);
            var opt5 = new FlagOption("Maintenance" + Environment.NewLine + "Notification", 4);
            var opt6 = new FlagOption("Off" + Environment.NewLine + "Lock", 5);
            var opt7 = new FlagOption("LEL by-vol" + Environment.NewLine + "Display", 7);
            // This flag carries two labels, used for the bit's two states, rather than a plain
            // on/off.
            var opt8 = new FlagOption("TWA" + Environment.NewLine + "method", 12, "OSHA", "ACGIH");
            var opt9 = new FlagOption("Auto-zero", 13);
            var opt10 = new FlagOption("Latching" + Environment.NewLine + "Alarms", 15);
            // The flags are listed in display order, not bit order, which is why the bit-9 flag
            // comes first.
            this.SetFlagOptions(new List<IFlagOption> { opt1, opt2, opt3, opt4, opt5, opt6, opt7, opt8, opt9, opt10 });

            // set the unit sensor options
            var opt11 = new EnumOption<MgcLanguages>("Language", 0, false);
            // Language is read as an enum starting at offset 0 of the options data.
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
            // A wrong-sized block throws rather than parsing partially, so callers must slice the
            // block exactly.
            if (data.Length != OPTIONS_LENGTH)
            {
                throw new ArgumentException();
            }

            // Parsing fills a fresh instance, so this configuration object is never changed by a
            // parse.
            var ret = new MgcUnitSensorConfiguration();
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

            var ret = new MgcUnitSensorConfiguration();
            return ParseReadings(ret, data);
        }

        #endregion
    }
}
