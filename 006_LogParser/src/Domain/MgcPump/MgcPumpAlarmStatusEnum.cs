/*
 * Pump model alarm codes: the same as MgcAlarmStatusEnum plus Testing at 6, while 7 and 14 stay
 * unnamed.
 */
namespace LogParser.Domain.MgcPump
{
    public enum MgcPumpAlarmStatusEnum
    {
        NoAlarm = 0,
        Spanning = 1,
        ErrorAlarm = 2,
        ErrorAlarmAcknowledged = 3,
        WarmingUp = 4,
        LowBat = 5,
        Testing = 6,
        TwaAlarm = 8,
        StelAlarm = 9,
        LowAlarm = 10,
        LowAlarmAcknowledged = 11,
        HighAlarm = 12,
        MultiAlarm = 13,
        Charging = 15
    }
}
