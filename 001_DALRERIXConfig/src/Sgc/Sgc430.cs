using DALRERIX.Config.Interfaces;
using DALRERIX.Config.Utils;

namespace DALRERIX.Config.Sgc
{
    /// <summary>
    /// The SGC 430 (id 10): the SGC unit block and one Sgc430Gas, laid out as a single-gas clip.
    /// </summary>
    public class Sgc430 : Detector, ISgcDetector
    {
        public Sgc430() : this(SgcGas.GasTypes.H2S) { }

        public Sgc430(SgcGas.GasTypes gasType) : base("SGC 430")
        {
            DetectorId = SgcBase.IdSgc430;
            Unit = new SgcUnit();
            Gas = new IGas[] { new Sgc430Gas(gasType) };
            NumGases = Gas.Length;
        }

        public override object Clone()
        {
            var clone = new Sgc430(((Sgc430Gas)Gas[(int)SgcGasIndices.H2s]).SensorType);
            clone.Parse(Generate());
            return clone;
        }
    }
}
