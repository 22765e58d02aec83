using DALRERIX.Config.Interfaces;

namespace DALRERIX.Config.Mgc
{
    /// <summary>
    /// A gas block of an MGC family detector. The gas type is the gas index, which fixes the
    /// block's address.
    /// </summary>
    public class MgcGas : GasBaseMgc
    {
        public enum GasTypes : byte
        {
            H2S = MgcGasIndices.H2s,
            CO = MgcGasIndices.Co,
            O2 = MgcGasIndices.O2,
            LEL = MgcGasIndices.Lel
        }

        public MgcGas(GasTypes gasType) : base((byte)gasType) { }
    }
}
