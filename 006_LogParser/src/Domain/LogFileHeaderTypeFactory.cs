/*
 * Holds one shared header type per log block kind, each pairing a single-character code with a
 * description.
 */
namespace LogParser.Domain
{
    public static class LogFileHeaderTypeFactory
    {
        /// <summary>
        /// The bump, calibration, data and event blocks pass these instances to their base
        /// constructor and print the description in ToString.
        /// </summary>
        public static readonly LogFileHeaderType BumpEventLogHeader = new LogFileHeaderType('B', @"Bump event log");
        public static readonly LogFileHeaderType CalibrationLogHeader = new LogFileHeaderType('C', @"Calibration log");
        public static readonly LogFileHeaderType DataLogHeader = new LogFileHeaderType('D', @"Data log");
        public static readonly LogFileHeaderType EventLogHeader = new LogFileHeaderType('E', @"Event log");
        public static readonly LogFileHeaderType ConfigLogHeader = new LogFileHeaderType('X', @"Config log");
    }
}
