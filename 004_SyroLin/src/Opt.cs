namespace SyroLin
{
    /// <summary>
    /// Program-wide options. FactoryMode widens the detector list and shows the factory-only
    /// controls; nothing in the program sets it true.
    /// </summary>
    public static class Opt
    {
        public static bool FactoryMode { get; set; }
    }
}
