/*
 * Pump model slot numbers: MgcSensorType's 0–6 plus Pump at 7.
 */
namespace LogParser.Domain.MgcPump
{
    public enum MgcPumpSensorType
    {
        Device = 0, 
        H2S = 1, 
        CO = 2, 
        O2 = 3, 
        LEL = 4, 
        Battery = 5, 
        Temperature = 6,
        Pump = 7,
    }
}
