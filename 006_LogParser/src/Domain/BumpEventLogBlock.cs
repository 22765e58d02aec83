/*
 * Parses a bump event log block into fixed-length records and sorts them by date. Parse cuts the
 * bytes into consecutive slices whose length comes from the product configuration. It hands each
 * slice to the record parser and keeps the non-null results as the stored list. Records,
 * RecordCount, ToString and ClearRecords then read or empty that list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Common.Logging;
using LogParser.Interfaces;

namespace LogParser.Domain
{
    public class BumpEventLogBlock : LogBlock
    {
        #region Fields
        /// <summary>
        /// Each Parse call replaces this list, so records from a previous parse do not pile up.
        /// </summary>
        List<BumpLogRecord> _records = new List<BumpLogRecord>();
        #endregion

        #region Constructors
        public BumpEventLogBlock()
            : base(LogFileHeaderTypeFactory.BumpEventLogHeader)
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Returns a new array on each call, so callers cannot change the stored list through it.
        /// </summary>
        public BumpLogRecord[] Records { get { return _records.ToArray(); } }
        public override int RecordCount { get { return _records.Count; } }
        #endregion

        #region Methods
        public override ParseResult Parse(byte[] blockData, IProduct configurationBlock, ILog logger)
        {
            BlockData = blockData;
            var bumpRecords = new List<BumpLogRecord>();

            int recordLength = BumpLogRecord.ExpectedRecordLength(configurationBlock);
            // The loop stops once a full record no longer fits. With a record length of 20 and 65
            // bytes, offsets 0, 20 and 40 are parsed and the last 5 bytes are ignored.
            for( // Process each log record in the file
                int offset = 0;
                blockData.Length >= offset + recordLength;
                offset += recordLength)
            {
                var recordBuffer = new byte[recordLength];
                Buffer.BlockCopy(blockData, offset, recordBuffer, 0, recordLength);

                var record = BumpLogRecord.Parse(recordBuffer, configurationBlock);
                if( record != null )
                {
                    bumpRecords.Add(record);
                }
            }

            _records = bumpRecords;
            _records.Sort((x, y) => x.RecordDate.CompareTo(y.RecordDate));

            // A block with no parseable record reports BlockNotIncluded, and so does one shorter
            // than a single record.
            if(bumpRecords.Count == 0) return ParseResult.BlockNotIncluded;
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
            foreach(BumpLogRecord record in Records)
            {
                sb.AppendLine(record.ToString());
            }
            return sb.ToString();
        }
        #endregion

    }
}
