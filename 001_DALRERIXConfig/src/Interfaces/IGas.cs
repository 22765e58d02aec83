using System;

namespace DALRERIX.Config.Interfaces
{
    /// <summary>
    /// One gas block of a detector. Crc is left out: it is a ushort in SGC blocks and a uint in
    /// MGC blocks.
    /// </summary>
    public interface IGas : IBasicGas, IConfig
    {
        uint GasIndex { get; }
        ushort AlarmHighRaw { get; set; }
        ushort AlarmLowRaw { get; set; }
        ushort SpanGasRaw { get; set; }
        ushort SensorMaxRaw { get; set; }
        ushort SensorBaseRaw { get; set; }
        int _TempCompSpan0 { get; set; }
        int _TempCompSpan1 { get; set; }
        int _TempCompSpan2 { get; set; }
        int _TempCompZero0 { get; set; }
        int _TempCompZero1 { get; set; }
        int _TempCompZero2 { get; set; }
        int[] TempCompSpan { get; set; }
        int[] TempCompZero { get; set; }
        ushort Zero { get; set; }
        ushort Span { get; set; }
        ushort Tau { get; set; }
        decimal Sensitivity { get; set; }
        uint LastCalSec { get; set; }
        uint LastBumpSec { get; set; }
        DateTime LastCal { get; set; }
        DateTime LastBump { get; set; }
    }
}
