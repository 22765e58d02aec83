/*
 * Defines a pump-equipped MGC detector with detector id 0x07, an MgcPumpUnit as its unit and a
 * four-slot gas list. NumGases is set from that list's length.
 */
using DALRERIX.Config.Interfaces;
using DALRERIX.Config.Utils;

namespace DALRERIX.Config.MgcPump
{
    public class MgcPump : Detector
    {
        public const byte Id = 0x07;

        public enum MgcIrSensors
        {
            H2s = 0,
            Co,
            O2,
            Lel,
            Battery,
            Temperature,
            Pump
        }
        
        public MgcPump() : base( "MGC Pump" )
        {
            DetectorId = Id;
            Unit = new MgcPumpUnit();
            // Only H2s, Co, O2 and Lel get slots. Battery, Temperature and Pump fall beyond index
            // 3 and get no gas entry, so NumGases ends up 4.
            IGas[] glist = new MgcPumpGas[] { null, null, null, null };
            glist[ (int) MgcIrSensors.H2s ]  = new MgcPumpGas(MgcPumpGas.GasTypes.H2S);
            glist[ (int) MgcIrSensors.Co ]   = new MgcPumpGas(MgcPumpGas.GasTypes.CO);
            glist[ (int) MgcIrSensors.O2 ]   = new MgcPumpGas(MgcPumpGas.GasTypes.O2);
            glist[ (int) MgcIrSensors.Lel ]  = new MgcPumpGas(MgcPumpGas.GasTypes.LEL);
            Gas = glist;
            NumGases = Gas.Length;
        }


        /// <summary>
        /// The copy receives this instance's state by parsing this instance's Generate output into
        /// a freshly constructed MgcPump, rather than copying member by member.
        /// </summary>
        public override object Clone()
        {
            var dlcClone = new MgcPump();
            dlcClone.Parse( Generate() );
            return dlcClone;
        }
    }
}
