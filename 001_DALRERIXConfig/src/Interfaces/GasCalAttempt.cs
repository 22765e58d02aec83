namespace DALRERIX.Config.Interfaces
{
    /// <summary>
    /// Result of the last calibration attempt, as stored in one byte of the unit or gas block.
    /// A zeroed block reads as Unknown.
    /// </summary>
    public enum GasCalAttempt : byte
    {
        Unknown = 0
    }
}
