/*
 * Tracks progress as the current record number out of a total. Clone returns an independent copy,
 * since both fields are plain integers.
 */
namespace LogParser.Domain
{
    public class Status
    {
        public int CurrentRecordNumber { get; set; }
        public int TotalRecordCount { get; set; }

        public Status Clone()
        {
            return (Status) MemberwiseClone();
        }
    }
}
