namespace DALRERIX.Config.Interfaces
{
    /// <summary>
    /// The unit block of a detector.
    /// </summary>
    public interface IUnit : IConfig
    {
        string UserMsg { get; }

        string Serial { get; set; }

        string FwVersion { get; set; }
    }
}
