namespace DALRERIX.Config.Interfaces
{
    /// <summary>
    /// A single-gas clip: one SGC unit block (at 0) and one gas block (at 64).
    /// </summary>
    public interface ISgcDetector : IDetector
    {
    }
}
