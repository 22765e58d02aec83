namespace SyroLin
{
    /// <summary>
    /// Messages the main window shows in its result bar.
    /// </summary>
    internal static class IrStrings
    {
        internal const string Error_configuration = "Configuration error - defaults loaded";
    }
}
