using DALRERIX.Config.Mgc;

namespace DALRERIX.Config.MgcPump
{
    /// <summary>
    /// A gas block of the MGC pump; laid out as every MGC gas block.
    /// </summary>
    public class MgcPumpGas : MgcGas
    {
        public MgcPumpGas(GasTypes gasType) : base(gasType) { }
    }
}
