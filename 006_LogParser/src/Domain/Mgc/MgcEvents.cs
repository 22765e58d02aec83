/*
 * Event type codes 0–14, plus Unknown as -1 outside that range.
 */
namespace LogParser.Domain.Mgc
{
    public enum MgcEvents
    {
        Unknown = -1,
        Zeroing = 0,
        Spanning = 1,
        Aborting = 2,
        SelfTesting = 3,
        BumpTesting = 4,
        TurnedOn = 5,
        TurnedOffByUser = 6,
        TurnedOffAutomatic = 7,
        IrActivated = 8,
        Error = 9,
        FirmwareChanged = 10,
        /// <summary>
        /// A second firmware code, 11, kept under its own name beside FirmwareChanged.
        /// </summary>
        FirmwareChangedAlt = 11,
        TravelModeStarted = 12,
        TravelModeButtonEnd = 13,
        TravelModeTimerEnd = 14,
    }
}
