using System;
using System.Collections.Generic;
using DALRERIX.Config.Interfaces;

namespace DALRERIX.Config.Utils
{
    /// <summary>
    /// A detector configuration: one unit block and its gas blocks. The memory image of a
    /// detector is the unit image followed by each gas image, FullLen bytes each.
    /// </summary>
    public abstract class Detector : IDetector, ICloneable
    {
        protected Detector(string product)
        {
            Product = product;
        }

        public uint DetectorId { get; protected set; }

        public string Product { get; }

        public IUnit Unit { get; protected set; }

        public IGas[] Gas { get; protected set; }

        public int NumGases { get; protected set; }

        public string Serial
        {
            get { return Unit.Serial; }
            set { Unit.Serial = value; }
        }

        public string FwVersion
        {
            get { return Unit.FwVersion; }
            set { Unit.FwVersion = value; }
        }

        /// <summary>
        /// Resets every block in place, so settings the gas blocks keep across defaults (the SGC
        /// sensor type) survive.
        /// </summary>
        public void FactoryDefaults()
        {
            Unit.FactoryDefaults();
            foreach (var gas in Gas)
                gas.FactoryDefaults();
        }

        public void Parse(byte[] data)
        {
            int index = 0;
            foreach (IConfig block in Blocks())
            {
                block.Parse(data, index, 0);
                index += (int)block.FullLen;
            }
        }

        public byte[] Generate()
        {
            var image = new List<byte>();
            foreach (IConfig block in Blocks())
                image.AddRange(block.Generate());
            return image.ToArray();
        }

        public abstract object Clone();

        /// <summary>
        /// A new detector with factory defaults for an IR identifier (IdentifyResponse.Ids):
        /// 0-5 single-gas clips, 6 MGC, 7 MGC pump, 8 MGC simple, 10 SGC 430. Any other id is
        /// taken as an MGC.
        /// </summary>
        public static IDetector IDetectorFromId(byte id)
        {
            switch (id)
            {
                case 0: case 1: case 2: case 3: case 4: case 5:
                    return new DALRERIX.Config.Sgc.Sgc();
                case DALRERIX.Config.MgcPump.MgcPump.Id:
                    return new DALRERIX.Config.MgcPump.MgcPump();
                case DALRERIX.Config.MgcSimple.MgcSimple.Id:
                    return new DALRERIX.Config.MgcSimple.MgcSimple();
                case DALRERIX.Config.Sgc.SgcBase.IdSgc430:
                    return new DALRERIX.Config.Sgc.Sgc430();
                default:
                    return new DALRERIX.Config.Mgc.Mgc();
            }
        }

        private IEnumerable<IConfig> Blocks()
        {
            yield return Unit;
            foreach (var gas in Gas)
                yield return gas;
        }
    }
}
