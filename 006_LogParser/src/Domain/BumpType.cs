/*
 * Enumerates two bump kinds: Manual as 0 and ClipDock as 1.
 */
namespace LogParser.Domain
{
    public enum BumpType
    {
        Manual = 0,
        ClipDock = 1
    }
}
