namespace DALRERIX.Config.Mgc
{
    /// <summary>
    /// Index of each gas block in an MGC family detector's Gas list, the same order as
    /// MgcPump.MgcIrSensors.
    /// </summary>
    public enum MgcGasIndices
    {
        H2s = 0,
        Co,
        O2,
        Lel
    }
}
