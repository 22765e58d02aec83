/*
 * Decodes one three-byte per-sensor entry of an event log record into an alarm status, a peak
 * concentration string and a reading status, and formats them for display. Parse reads the alarm
 * nibble and decimal count from the status byte. It then classifies the two peak bytes as
 * disabled, warming up, overload, negative overload or a number, and takes units and name from the
 * sensor configuration. Reading and ToString render the result.
 */
using System;
using LogParser.Interfaces;
using LogParser.Utilities;

namespace LogParser.Domain
{
    public class EventLogSensorRecord
    {
        /// <summary>
        /// Offsets into the entry: byte 0 holds the status, and bytes 1 and 2 hold the peak.
        /// </summary>
        private const int STATUS_BYTES = 1;
        private const int STATUS_INDEX = 0;
        private const int PEAK_BYTES = 2;
        private const int PEAK_INDEX = 1;
        public const int SENSOR_RECORD_LENGTH = 3;

        #region Constructors
        public EventLogSensorRecord(IAlarmStatus alarmStatus, SensorReadingStatus sensorReadingStatus, string peak, uint decimalPlaces, string units, string sensorName)
        {
            AlarmStatus = alarmStatus;
            Peak = peak;
            SensorReadingStatus = sensorReadingStatus;
            DecimalPlaces = decimalPlaces;
            Units = units;
            SensorName = sensorName;
        }
        #endregion

        #region Properties
        public string SensorName { get; private set; }
        public string Units { get; private set; }
        public IAlarmStatus AlarmStatus { get; private set; }
        public SensorReadingStatus SensorReadingStatus { get; private set; }
        public string Peak { get; private set; }
        public uint DecimalPlaces { get; private set; }

        public string Reading
        {
            get
            {
                var returnValue = string.Empty;

                switch (SensorReadingStatus)
                {
                    case SensorReadingStatus.Ok:
                        // Only an Ok reading carries units. The other shown statuses print the
                        // marker text alone, and warming up prints nothing.
                        returnValue = string.Format("{0}, peak reading = {1}{2}", AlarmStatus, Peak, Units);
                        break;
                    case SensorReadingStatus.Disabled:
                    case SensorReadingStatus.Overload:
                    case SensorReadingStatus.NegativeOverload:
                        returnValue = string.Format("{0}, {1}", AlarmStatus, Peak);
                        break;
                }

                return returnValue;
            }
        }
        #endregion

        #region Static Methods
        public static EventLogSensorRecord Parse(byte[] sensorData, ISensorConfiguration sensor)
        {
            // The upper four bits of the status byte (a shift of STATUS_BYTES * 4, which is 4) go
            // to the sensor's alarm status parser. The lowest two bits give 0 to 3 decimal places.
            var alarmStatus = sensor.ReadingAlarmStatus.Parse((byte)((sensorData[STATUS_INDEX] & 0xF0) >> (STATUS_BYTES * 4)));
            int decimals = sensorData[STATUS_INDEX] & 0x03;

            var readingBytes = new byte[2];
            Buffer.BlockCopy(sensorData, PEAK_INDEX, readingBytes, 0, PEAK_BYTES);
            string concentration;

            SensorReadingStatus readingStatus = SensorReadingStatus.Ok;

            // The special-value checks run before numeric decoding, in this order, so a value
            // matching several of them takes the first.
            if (SensorReadingUtils.IsDisabled(readingBytes))
            {
                readingStatus = SensorReadingStatus.Disabled;
                concentration = "disabled";
            }
            else if (SensorReadingUtils.IsWarmingUp(readingBytes))
            {
                readingStatus = SensorReadingStatus.WarmingUp;
                concentration = "";
            }
            else if (SensorReadingUtils.IsOverload(readingBytes))
            {
                readingStatus = SensorReadingStatus.Overload;
                concentration = "OL";
            }
            else if (SensorReadingUtils.IsNegativeOverload(readingBytes))
            {
                readingStatus = SensorReadingStatus.NegativeOverload;
                concentration = "-OL";
            }
            else
            {
                // BitConverter uses the machine's byte order. On little-endian systems, peak bytes
                // 0x2A 0x01 decode as 298, which with one decimal place becomes 29.8 and prints as
                // 29.8.
                double concentrationRaw = BitConverter.ToInt16(readingBytes, 0);
                for (int i = 0; i < decimals; i++)
                    concentrationRaw /= 10;

                concentrationRaw = Math.Round(concentrationRaw, decimals);
                concentration = concentrationRaw.ToString("F" + decimals);
            }

            return new EventLogSensorRecord(alarmStatus, readingStatus, concentration, (uint)decimals, sensor.ConcentrationUnits, sensor.SensorName);
        }
        #endregion

        #region Methods
        public override string ToString()
        {
            switch (SensorReadingStatus)
            {
                case SensorReadingStatus.Ok:
                case SensorReadingStatus.Disabled:
                case SensorReadingStatus.Overload:
                case SensorReadingStatus.NegativeOverload:
                    return string.Format("{0}: {1}", SensorName, Reading);
                default:
                    // Warming-up entries and any other status render as an empty string.
                    return string.Empty;
            }
        }
        #endregion
    }
}
