namespace DALRERIX.Config.Sgc
{
    /// <summary>
    /// Index of the gas block in an SGC detector's Gas list (the gas sensor slot of
    /// SgcBase.SgcIrSensors).
    /// </summary>
    public enum SgcGasIndices
    {
        H2s = SgcBase.SgcIrSensors.Gas
    }
}
