/*
 * Parses an event log block into fixed-size event records ordered by date. The configuration fixes
 * the record length. Every complete slice of that length is parsed, and the accepted records
 * replace the stored list. The properties, ToString and ClearRecords work on that list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Common.Logging;
using LogParser.Interfaces;

namespace LogParser.Domain
{
    public class EventLogBlock : LogBlock
    {
        #region Fields
        /// <summary>
        /// Replaced by each Parse call rather than appended to.
        /// </summary>
        List<EventLogRecord> _records = new List<EventLogRecord>();
        #endregion

        #region Constructors
        public EventLogBlock()
            : base(LogFileHeaderTypeFactory.EventLogHeader)
        {
        }
        #endregion

        #region Properties
        public EventLogRecord[] Records { get { return _records.ToArray(); } }
        public override int RecordCount { get { return _records.Count; } }
        #endregion

        #region Methods
        public override ParseResult Parse(byte[] blockData, IProduct configurationBlock, ILog logger)
        {
            BlockData = blockData;
            var eventLogRecords = new List<EventLogRecord>();

            // The stride through the block follows the product configuration, so the same bytes
            // split differently for different configurations.
            int recordLength = EventLogRecord.ExpectedRecordLength(configurationBlock);
            for( // Process each log record in the file
                int offset = 0;
                blockData.Length >= offset + recordLength;
                offset += recordLength)
            {
                var recordBuffer = new byte[recordLength];
                Buffer.BlockCopy(blockData, offset, recordBuffer, 0, recordLength);

                // A null result skips this slice, and parsing continues at the next full slice.
                var record = EventLogRecord.Parse(recordBuffer, configurationBlock);
                if( record != null )
                {
                    eventLogRecords.Add(record);
                }
            }

            _records = eventLogRecords;
            _records.Sort((x,y) => x.RecordDate.CompareTo(y.RecordDate));

            // BlockNotIncluded marks a block that yielded no events, whether it was empty or every
            // slice was rejected.
            if(eventLogRecords.Count == 0) return ParseResult.BlockNotIncluded;
            return ParseResult.Success;
        }

        public override void ClearRecords()
        {
            _records.Clear();
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.AppendLine();
            sb.AppendLine(Header.Description);
            // Iterates the Records copy, so one line per stored event follows a blank line and the
            // header description.
            foreach(EventLogRecord record in Records)
            {
                sb.AppendLine(record.ToString());
            }
            return sb.ToString();
        }
        #endregion
    }
}
