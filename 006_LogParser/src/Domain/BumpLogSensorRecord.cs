using LogParser.Interfaces;

namespace LogParser.Domain
{
    /// <summary>
    /// Represents a Log Sensor Record that is a sensor from a Bump Log
    /// </summary>
    /// <seealso cref="LogParser.Domain.EventLogSensorRecord" />
    public class BumpLogSensorRecord : EventLogSensorRecord
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BumpLogSensorRecord"/> class.
        /// </summary>
        /// <param name="alarmStatus">The alarm status.</param>
        /// <param name="sensorReadingStatus">The sensor reading status.</param>
        /// <param name="peak">The peak.</param>
        /// <param name="decimalPlaces">The decimal places.</param>
        /// <param name="units">The units.</param>
        /// <param name="sensorName">Name of the sensor.</param>
        public BumpLogSensorRecord(IAlarmStatus alarmStatus, SensorReadingStatus sensorReadingStatus, string peak, uint decimalPlaces, string units, string sensorName)
            : base(alarmStatus, sensorReadingStatus, peak, decimalPlaces, units, sensorName)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="BumpLogSensorRecord"/> class.
        /// </summary>
        /// <param name="e">The <see cref="EventLogSensorRecord"/>.</param>
        public BumpLogSensorRecord(EventLogSensorRecord e)
            : this(e.AlarmStatus, e.SensorReadingStatus, e.Peak, e.DecimalPlaces, e.Units, e.SensorName)
        { }


        /// <summary>
        /// Gets or sets the bump status.
        /// </summary>
        /// <value>
        /// The bump status.
        /// </value>
        public EventPassFail BumpStatus { get; set; }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            var returnVal = string.Empty;

            //Displays Bump sensor as <Sensor Name>: <Reading> (<BumpStatus>)
            switch (SensorReadingStatus)
            {
                case SensorReadingStatus.Ok:
                    // Only normal readings show a bump status; out-of-range or missing readings
                    // show the reading alone.
                    returnVal = string.Format("{0}: {1} ({2})", SensorName, Reading,
                                              EnumStrings.ToString(BumpStatus));
                    break;
                case SensorReadingStatus.Overload:
                case SensorReadingStatus.NegativeOverload:
                case SensorReadingStatus.Disabled:
                    returnVal = string.Format("{0}: {1}", SensorName, Reading);
                    break;
            }

            // Any other reading status returns an empty string.
            return returnVal;
        }
    }
}
