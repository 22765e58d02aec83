namespace DALRERIX.Config.Interfaces
{
    /// <summary>
    /// A gas block of the MGC family.
    /// </summary>
    public interface IGasMgc : IGas
    {
        MgcGasOptionsFlags Options { get; set; }
    }
}
