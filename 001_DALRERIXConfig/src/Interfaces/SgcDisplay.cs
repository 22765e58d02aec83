using System.ComponentModel;

namespace DALRERIX.Config.Interfaces
{
    /// <summary>
    /// What an SGC shows, as chosen in the main window. The value is the list index: Both is
    /// ShowSensorReadings, Sensor adds HideClock, Life clears both.
    /// </summary>
    public enum SgcDisplay
    {
        [Description("Sensor reading and life")]
        Both = 0,
        [Description("Sensor reading")]
        Sensor = 1,
        [Description("Life remaining")]
        Life = 2
    }
}
