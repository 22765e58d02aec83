namespace SyroLin
{
    /// <summary>
    /// What the main window's IR worker is doing (SyroLinForm.BusyState).
    /// </summary>
    public enum IrWorkerState
    {
        Idle,
        Reading,
        Writing,
        Hibernating,
        Command
    }
}
