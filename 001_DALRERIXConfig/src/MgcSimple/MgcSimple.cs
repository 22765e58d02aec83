/*
 * Sets up the MGC simple configuration (id 8) with its unit block and four gas blocks; Clone
 * copies one by round-tripping its image.
 */
using DALRERIX.Config.Interfaces;
using DALRERIX.Config.Mgc;
using DALRERIX.Config.Utils;

namespace DALRERIX.Config.MgcSimple
{
    /// <summary>
    /// The MGC simple (id 8): MgcSimpleUnit and the H2S, CO, O2 and LEL gas blocks.
    /// </summary>
    public class MgcSimple : Detector
    {
        public const byte Id = 0x08;

        public MgcSimple() : base("MGC Simple")
        {
            DetectorId = Id;
            Unit = new MgcSimpleUnit();
            Gas = new IGas[]
            {
                new MgcGas(MgcGas.GasTypes.H2S), new MgcGas(MgcGas.GasTypes.CO),
                new MgcGas(MgcGas.GasTypes.O2), new MgcGas(MgcGas.GasTypes.LEL)
            };
            NumGases = Gas.Length;
        }

        public override object Clone()
        {
            var clone = new MgcSimple();
            // Parsing the generated image into a new instance with the same block layout copies
            // the bytes of every block.
            clone.Parse(Generate());
            return clone;
        }
    }
}
