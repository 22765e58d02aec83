/*
 * Minimal record contract exposing only the record's date and time.
 */
using System;

namespace LogParser.Interfaces
{
    public interface ILogRecordBase
    {
        DateTime RecordDate { get; }
    }

}
