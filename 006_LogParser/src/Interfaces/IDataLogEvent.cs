/*
 * One event record from a data log: sensor number, event code, outcome, and optional 16-bit data.
 */
using LogParser.Domain;

namespace LogParser.Interfaces
{
	public interface IDataLogEvent : IDataLogRecord
	{
        byte SensorNum { get; }
        byte EventTypeCode { get; }
        EventPassFail EventStatus { get; }
        bool HasEventData { get; }
        bool IsRestricted { get; }
        ushort EventData { get; }

        string ToString();
	}
}
