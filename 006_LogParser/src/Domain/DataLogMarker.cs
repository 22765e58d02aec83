/*
 * Marker kinds in a data log, numbered 0–2: end, synchronization, log block.
 */
namespace LogParser.Domain
{
    public enum DataLogMarker
    {
        EndOfLog = 0, 
        Synchronization = 1,
        LogBlock   = 2
    }
}
