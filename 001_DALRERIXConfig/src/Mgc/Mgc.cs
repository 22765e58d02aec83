using DALRERIX.Config.Interfaces;
using DALRERIX.Config.Utils;

namespace DALRERIX.Config.Mgc
{
    /// <summary>
    /// The multi-gas clip (id 6): MgcUnit and the H2S, CO, O2 and LEL gas blocks.
    /// </summary>
    public class Mgc : Detector
    {
        public const byte Id = 0x06;

        public Mgc() : base("MGC")
        {
            DetectorId = Id;
            Unit = new MgcUnit();
            Gas = new IGas[]
            {
                new MgcGas(MgcGas.GasTypes.H2S), new MgcGas(MgcGas.GasTypes.CO),
                new MgcGas(MgcGas.GasTypes.O2), new MgcGas(MgcGas.GasTypes.LEL)
            };
            NumGases = Gas.Length;
        }

        public override object Clone()
        {
            var clone = new Mgc();
            clone.Parse(Generate());
            return clone;
        }
    }
}
