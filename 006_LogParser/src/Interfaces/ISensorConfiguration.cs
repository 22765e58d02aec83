/*
 * Contract for one sensor slot of a product: labels, flags, numeric options and readings, plus the
 * byte lengths of its options and reading blocks. ParseOptions and ParseReadings return a
 * configuration holding the decoded values. The disposable implementations return a new instance
 * and throw ArgumentException on a wrong length. ReadingDecimals and ReadingAlarmStatus can be
 * set, so a product can adjust its slots after building them.
 */
using System.Collections.Generic;
using LogParser.Domain;

namespace LogParser.Interfaces
{
    public interface ISensorConfiguration
    {
        int ConfigurationIndex { get; }
        string SensorName { get; }
        bool HasStatus { get; }
        bool IsInEventLog { get; }
        bool IsRestricted { get; }
        bool ReadingLatched { get; }
        IFlagOption[] FlagOptions { get; }
        INumericOption[] NumericOptions { get; }
        IReading[] Readings { get; }
        int OptionsLength { get; }
        int ReadingsLength { get; }
        int ReadingDecimals { get; set; }
        IAlarmStatus ReadingAlarmStatus { get; set; }
        string ConcentrationUnits { get; }
        string ZeroUnits { get; }
        string SensitivityUnits { get; }
        ISensorConfiguration ParseOptions(byte[] data);
        ISensorConfiguration ParseReadings(byte[] data);
        string OptionsToString(bool showRestricted);
        string ReadingsToString(bool showRestricted);
        void SetFlagOptions(IEnumerable<IFlagOption> flagOptions);
        void SetNumericOptions(IEnumerable<INumericOption> numericOptions);
        void AddNumericOptions(IEnumerable<INumericOption> numericOptions);
    }

}
