namespace LogParser.Domain
{
    /// <summary>
    /// Number of bytes that follow a data log timestamp byte (its low nibble).
    /// </summary>
    public enum DateTimeByteReadCount : byte
    {
        None = 0,
        One = 1,
        Two = 2,
        Four = 4
    }
}
