/*
 * Any log record: its byte length, raw bytes, and text with restricted fields optional.
 */
namespace LogParser.Interfaces
{
    public interface IDataLogRecord
    {
        int Length { get; }
        byte[] OriginalBytes { get; }
        string ToString(bool showRestricted);
    }
}
