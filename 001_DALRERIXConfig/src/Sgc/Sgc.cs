using DALRERIX.Config.Interfaces;
using DALRERIX.Config.Utils;

namespace DALRERIX.Config.Sgc
{
    /// <summary>
    /// A single-gas clip (ids 0 to 5): the SGC unit block and one SgcGas.
    /// </summary>
    public class Sgc : Detector, ISgcDetector
    {
        public Sgc() : this(SgcGas.GasTypes.H2S) { }

        public Sgc(SgcGas.GasTypes gasType) : base("SGC")
        {
            DetectorId = SgcBase.Id;
            Unit = new SgcUnit();
            Gas = new IGas[] { new SgcGas(gasType) };
            NumGases = Gas.Length;
        }

        public override object Clone()
        {
            var clone = new Sgc(((SgcGas)Gas[(int)SgcGasIndices.H2s]).SensorType);
            clone.Parse(Generate());
            return clone;
        }
    }
}
