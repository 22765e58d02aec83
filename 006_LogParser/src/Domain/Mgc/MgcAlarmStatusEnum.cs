/*
 * Alarm and device-state codes, with gaps in their numbering.
 */
namespace LogParser.Domain.Mgc
{
    public enum MgcAlarmStatusEnum
    {
        NoAlarm = 0,
        Spanning = 1,
        ErrorAlarm = 2,
        ErrorAlarmAcknowledged = 3,
        WarmingUp = 4,
        LowBat = 5,
        /// <summary>
        /// Codes 6 and 7 have no name here, and 14 is skipped too.
        /// </summary>
        TwaAlarm = 8,
        StelAlarm = 9,
        LowAlarm = 10,
        LowAlarmAcknowledged = 11,
        HighAlarm = 12,
        MultiAlarm = 13,
        Charging = 15
    }
}
