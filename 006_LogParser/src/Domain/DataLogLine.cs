/*
 * Collects one row of data log output: a date plus, for each sensor, its configuration and latest
 * reading. SetConfiguration and the SensorReadings array fill the row, and IsBuffered reports when
 * every part is present. Clear resets the row for the next one. CopyFrom and Equals let a caller
 * keep a previous row and compare against it.
 */
using System;
using LogParser.Interfaces;

namespace LogParser.Domain
{
    public class DataLogLine
    {
        #region Constructors
        public DataLogLine(ISensorConfiguration[] configurations, bool showRestricted)
        {
            // Keeps the caller's array itself, not a copy, so SetConfiguration and CopyFrom write
            // into that array.
            Configuration = configurations;
            ConfigIsSet = new bool[Configuration.Length];
            NumSensors = Configuration.Length;
            ShowRestricted = showRestricted;
            Clear();
        }
        #endregion

        #region Properties
        public DateTime DateTime { get; set; }
        public ISensorConfiguration[] Configuration { get; private set; }
        public DataLogSensorReading[] SensorReadings { get; set; }
        private bool[] ConfigIsSet { get; set; }
        private int NumSensors { get; set; }
        private bool ShowRestricted { get; set; }
        #endregion

        #region Methods
        public void SetConfiguration(ISensorConfiguration src)
        {
            // ConfigurationIndex must lie within the sensor count, or the array write throws.
            Configuration[src.ConfigurationIndex] = src;
            ConfigIsSet[src.ConfigurationIndex] = true;
        }

        public void Clear()
        {
            DateTime = DateTime.MinValue;
            SensorReadings = new DataLogSensorReading[NumSensors];

            for (int i = 0; i < Configuration.Length; i++)
            {
                ISensorConfiguration config = Configuration[i];
                // A sensor with no numeric or flag options has nothing to wait for, so it counts
                // as configured straight away.
                ConfigIsSet[i] = config.NumericOptions.Length == 0 && config.FlagOptions.Length == 0;
            }
        }

        public void CopyFrom(DataLogLine other)
        {
            DateTime = other.DateTime;
            for (var i = 0; i < NumSensors; i++)
            {
                Configuration[i] = other.Configuration[i];
                ConfigIsSet[i] = other.ConfigIsSet[i];
                // Copies references element by element; other must have at least NumSensors
                // entries in each array.
                SensorReadings[i] = other.SensorReadings[i];
            }
        }

        /// <summary>
        /// Compares the rendered option and reading text under ShowRestricted, not object identity.
        /// Every reading in both lines must be non-null.
        /// </summary>
        public bool Equals(DataLogLine other)
        {
            if (ReferenceEquals(this, other)) return true;
            for (int i = 0; i < NumSensors; i++)
            {
                if (Configuration[i].OptionsToString(ShowRestricted) != other.Configuration[i].OptionsToString(ShowRestricted))
                    return false;
                if (SensorReadings[i].ToString(ShowRestricted) != other.SensorReadings[i].ToString(ShowRestricted))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// A row is complete once its date is set and every sensor has both a configuration and a
        /// reading.
        /// </summary>
        public bool IsBuffered()
        {
            if (DateTime == DateTime.MinValue) return false;

            for (int i = 0; i < NumSensors; i++)
            {
                if (!ConfigIsSet[i] || SensorReadings[i] == null) return false;
            }

            return true;
        }
        #endregion
    }
}
