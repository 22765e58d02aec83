/*
 * Sensor slot numbers 0–6 for MGC; Device is 0, Battery 5.
 */
namespace LogParser.Domain.Mgc
{
    public enum MgcSensorType
    {
        Device = 0, 
        H2S = 1, 
        CO = 2, 
        O2 = 3, 
        LEL = 4, 
        Battery = 5, 
        Temperature = 6,
    }
}
