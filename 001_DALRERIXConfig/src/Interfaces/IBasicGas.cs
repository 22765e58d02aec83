namespace DALRERIX.Config.Interfaces
{
    /// <summary>
    /// The alarm, interval and span settings every gas block has.
    /// </summary>
    public interface IBasicGas
    {
        decimal AlarmHigh { get; set; }
        decimal AlarmLow { get; set; }
        decimal AlarmTwa { get; set; }
        decimal AlarmStel { get; set; }
        byte StelIntervalMins { get; set; }
        byte TwaIntervalHours { get; set; }
        ushort CalIntervalDays { get; set; }
        ushort BumpIntervalDays { get; set; }
        decimal SpanGas { get; set; }
        decimal SensorMax { get; set; }
        decimal SensorBase { get; set; }
    }
}
