/*
 * Parses a calibration log block into records of one fixed length and keeps them ordered by date.
 * The record length is taken from the configuration, and the block is walked in steps of that
 * length. Each slice is handed to the record parser, and slices it rejects with null are dropped.
 * The resulting list replaces the stored one, which the properties, ToString and ClearRecords then
 * read or empty.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Common.Logging;
using LogParser.Interfaces;

namespace LogParser.Domain
{
    public class CalibrationLogBlock : LogBlock
    {
        #region Fields
        /// <summary>
        /// Swapped for a fresh list on every Parse, so a second parse does not add to the first.
        /// </summary>
        List<CalibrationLogRecord> _records = new List<CalibrationLogRecord>();
        #endregion

        #region Constructors
        public CalibrationLogBlock()
            : base(LogFileHeaderTypeFactory.CalibrationLogHeader)
        {
        }
        #endregion

        #region Properties
        public CalibrationLogRecord[] Records { get { return _records.ToArray(); } }
        public override int RecordCount { get { return _records.Count; } }
        #endregion

        #region Methods
        public override ParseResult Parse(byte[] blockData, IProduct configurationBlock, ILog logger)
        {
            BlockData = blockData;
            var calibrateRecords = new List<CalibrationLogRecord>();

            int recordLength = CalibrationLogRecord.ExpectedRecordLength(configurationBlock);
            for( // Process each log record in the file
                int offset = 0;
                blockData.Length >= offset + recordLength;
                offset += recordLength)
            {
                // A fresh buffer per record gives the record parser a zero-based slice of exactly
                // one record.
                var recordBuffer = new byte[recordLength];
                Buffer.BlockCopy(blockData, offset, recordBuffer, 0, recordLength);

                var record = CalibrationLogRecord.Parse(recordBuffer, configurationBlock);
                if( record != null )
                {
                    calibrateRecords.Add(record);
                }
            }

            _records = calibrateRecords;
            // List.Sort is not stable, so calibrations sharing a RecordDate may not keep their
            // order in the block.
            _records.Sort((x, y) => x.RecordDate.CompareTo(y.RecordDate));

            // An empty result, including a block too short for one record, reports
            // BlockNotIncluded rather than Success.
            if(calibrateRecords.Count == 0) return ParseResult.BlockNotIncluded;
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
            foreach(CalibrationLogRecord record in Records)
            {
                sb.AppendLine(record.ToString());
            }
            return sb.ToString();
        }
        #endregion
    }
}
