/*
 * Alarm status built from a one-byte code, with an alarm test and text.
 */
namespace LogParser.Interfaces
{
    public interface IAlarmStatus
    {
        IAlarmStatus Parse(byte code);
        byte AlarmStatusCode { get; set; }
        void SetStatus(byte code);
        bool IsAlarm();
        string ToString();
    }
}
