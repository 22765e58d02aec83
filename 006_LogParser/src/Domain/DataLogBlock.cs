/*
 * Parses a data log block, which holds variable-length records of several kinds. Parse scans byte
 * by byte for a synchronization marker, then walks forward, classifying each record by its leading
 * byte and asking the matching type to parse it. When a record cannot be parsed, it enters error
 * recovery and holds records back until enough consecutive ones parse. Afterwards it looks for an
 * end-of-log marker, dates undated timestamp records from the preceding timestamp, and appends
 * everything to the stored list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Common.Logging;
using LogParser.Interfaces;
using LogParser.Utilities;

namespace LogParser.Domain
{
    public class DataLogBlock : LogBlock
    {
        #region Fields
        public static byte[] LogMarkerPrefix = new byte[] { 0xFF, 0xFF };

        public const int LOG_MARKER_LENGTH = 8; // ffff????52535042
        const int RESYNC_SEQUENCE = 6; // We look for six consecutive valid data records
        /// <summary>
        /// This list is readonly and Parse appends to it. ClearRecords must run before parsing the
        /// same instance again, or earlier records stay.
        /// </summary>
        readonly List<IDataLogRecord> _records = new List<IDataLogRecord>();
        #endregion

        #region Constructors
        public DataLogBlock()
            : base(LogFileHeaderTypeFactory.DataLogHeader)
        {
        }
        #endregion

        #region Properties
        public IDataLogRecord[] Records { get { return _records.ToArray(); } }
        public override int RecordCount { get { return _records.Count; } }
        #endregion

        #region Methods
        public override ParseResult Parse(byte[] blockData, IProduct configurationBlock, ILog logger)
        {
            BlockData = blockData;
            var dataLogRecords = new List<IDataLogRecord>();
            // Only timestamps committed to the output are collected, so the date filling at the
            // end never touches records discarded during resynchronization.
            var timeStamps = new List<DataLogTimeStamp>();

            var offset = 0;
            var doLookForNext = true;

            while(doLookForNext) // Look for the next synchronization marker
            {
                while(offset < blockData.Length - DataLogSyncMarker.Contents.Length
                      && !blockData.ContainsAt(DataLogSyncMarker.Contents, (uint) offset))
                {
                    offset++;
                }

                // Reaching the bound means no marker was found. No data records are parsed, and
                // only the end-of-log search below runs.
                if(offset >= blockData.Length - DataLogSyncMarker.Contents.Length)
                {
                    logger.Debug("Unable to find another Synchronization marker.  Will parse for an End of Log marker, but otherwise Data Log parsing is complete.");
                    break;
                }

                // This is never set back to true, so the outer loop body runs once and everything
                // after the first marker is handled by the inner loop.
                doLookForNext = false;

                var syncMarker = new DataLogSyncMarker();
                dataLogRecords.Add(syncMarker);
                offset += syncMarker.Length; // advance the buffer to account for the sync marker
                var syncCount = 1; // There is always the actual sync for which we just looked
                List<IDataLogRecord> resyncRecords = null;
                // Start point for error recovery; each failed attempt restarts scanning one byte
                // past the previous restart point.
                int resyncOffsetReset = offset;
                while(offset < blockData.Length)
                {
                    IDataLogRecord record = null;
                    // The record kind is chosen by testing the byte at offset against each type in
                    // this order, so the first matching test wins. A null record means that kind
                    // failed to parse.
                    if(DataLogSensorOptions.IsDataLogSensorOptions(blockData[offset]))
                    {
                        record = DataLogSensorOptions.Parse(blockData, offset, configurationBlock);
                        if(record != null)
                            logger.LogDebug("0x2S record parsed successfully.");
                        else
                            logger.LogDebug("0x2S record failed to parse.");
                    }
                    else if(DataLogEventBase.IsDataLogSensorEvent(blockData[offset]))
                    {
                        // we pass parent object to sensorevent because bit fields are not self describing.
                        record = configurationBlock.Parse(blockData, offset);
                        if(record != null)
                            logger.LogDebug("0x3S record parsed successfully.");
                        else
                            logger.LogDebug("0x3S record failed to parse.");
                    }
                    else if(DataLogSensorReading.IsDataLogSensorReading(blockData[offset]))
                    {
                        record = DataLogSensorReading.Parse(blockData, offset, configurationBlock);
                        if(record != null)
                            logger.LogDebug("0x4S record parsed successfully.");
                        else
                            logger.LogDebug("0x4S record failed to parse.");
                    }
                    else if(DataLogTimeStamp.IsDataLogTimeStamp(blockData[offset]))
                    {
                        record = DataLogTimeStamp.Parse(blockData, offset);
                        if(record != null)
                            logger.LogDebug("0x1S record parsed successfully.");
                        else
                            logger.LogDebug("0x1S record failed to parse.");
                    }
                    else if(DataLogSyncMarker.IsDataLogSyncMarker(blockData, (uint) offset))
                    {
                        logger.LogDebug("New Sync marker...");
                        record = new DataLogSyncMarker();
                        syncCount++;
                    }
                    else if(EndOfLogMarker.IsEndOfLogMarker(blockData, (uint) offset))
                    {
                        record = new EndOfLogMarker();
                    }
                    else
                    {
                        // A zero byte is skipped on its own only while not resynchronizing. During
                        // resynchronization it falls through as an unparsed record and triggers
                        // the recovery below.
                        if(blockData[offset] == 0 && resyncRecords == null)
                        {
                            // hmm, this might be a byte that should be 0x8B or 0x8C, but isn't, so just keep advancing
                            offset++;
                            continue;
                        }
                        logger.LogDebug(
                            "The next data block is not a 0x1S, 0x2S, 0x3S or 0x4S record, nor is it a Synchronization marker or an End of Log marker.");
                    }

                    if(record != null)
                    {
                        // While resynchronizing, records are held back. They are committed
                        // together once a seventh consecutive one arrives, because the list
                        // reaches RESYNC_SEQUENCE with six. A sync marker commits them at once.
                        if(resyncRecords != null)
                        {
                            if(resyncRecords.Count < RESYNC_SEQUENCE && !(record is DataLogSyncMarker))
                            {
                                resyncRecords.Add(record);
                            }
                            else
                            {
                                // We've successfully resynchronized
                                resyncRecords.Add(record);
                                dataLogRecords.AddRange(resyncRecords);
                                foreach(IDataLogRecord resyncRecord in resyncRecords)
                                {
                                    if(resyncRecord is DataLogTimeStamp)
                                        timeStamps.Add((DataLogTimeStamp) resyncRecord);
                                }
                                resyncRecords = null;
                            }
                        }
                        else
                        {
                            dataLogRecords.Add(record);
                            if(record is DataLogTimeStamp)
                                timeStamps.Add((DataLogTimeStamp) record);
                        }
                        // Only a parsed record moves the offset, by its own length. Unparsed bytes
                        // are handled by the zero-byte skip or by the recovery branch.
                        offset += record.Length;
                    }
                    else if(blockData.Length - offset > 32) // We should be able to advance a minimum of 32 and still find a record
                    {
                        // With more than 32 bytes left, the first failure starts an empty buffer
                        // and retries one byte past the failed offset. Each further failure
                        // discards the buffer and slides the retry point one more byte. Example: a
                        // failure at 100 retries at 101; another failure before committing retries
                        // at 102. With 32 or fewer bytes left, the loop ends instead.
                        logger.LogDebug("Error-recovery...");
                        if(resyncRecords == null)
                        {
                            resyncRecords = new List<IDataLogRecord>();
                            resyncOffsetReset = offset + 1;
                        }
                        else
                        {
                            resyncRecords.Clear();
                            resyncOffsetReset++;
                        }
                        offset = resyncOffsetReset;
                    }
                    else
                    {
                        offset = blockData.Length; // We're done
                    }
                }
            } // End of while(doLookForNext)

            // Find and include a 0x8A end of log marker if we can
            var isEndFound = true;
            // Scans forward from where record parsing stopped. Reaching the last position where
            // the marker could fit ends the search without adding a marker.
            while(!blockData.ContainsAt(EndOfLogMarker.Contents, (uint) offset))
            {
                offset++;
                if(offset > blockData.Length - EndOfLogMarker.Contents.Length)
                {
                    logger.Debug("Unable to find an End of Log marker, but considering Data Log parsing complete.");
                    isEndFound = false;
                    break;
                }
            }
            if(isEndFound)
            {
                var marker = new EndOfLogMarker();
                dataLogRecords.Add(marker);
            }

            // Runs after all records are committed, so each undated timestamp can take its date
            // from the committed one before it.
            setDateTimeForTimeStampRecordsContainingIntervals(timeStamps);

            _records.AddRange(dataLogRecords);
            // Empty only when neither a sync marker nor an end-of-log marker was found.
            if(dataLogRecords.Count == 0) return ParseResult.BlockNotIncluded;
            return ParseResult.Success;
        }

        /// <summary>
        /// Walks timestamps in block order, carrying the latest dated one forward. An undated
        /// timestamp gets SetTimeStamp with the previous one's RecordDate and then becomes the base
        /// for the next. So for dated, undated, undated, the second is dated from the first and the
        /// third from the second. Undated ones before any dated one stay undated.
        /// </summary>
        static void setDateTimeForTimeStampRecordsContainingIntervals(IEnumerable<DataLogTimeStamp> timeStamps)
        {
            DataLogTimeStamp previousTimeStamp = null;

            foreach(DataLogTimeStamp timeStamp in timeStamps)
            {
                if(timeStamp.IsTimeStampSet)
                {
                    previousTimeStamp = timeStamp;
                }
                else if(previousTimeStamp != null)
                {
                    timeStamp.SetTimeStamp(previousTimeStamp.RecordDate);
                    previousTimeStamp = timeStamp;
                }
            }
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
            foreach(IDataLogRecord record in Records)
            {
                sb.AppendLine(record.ToString());
            }
            return sb.ToString();
        }
        #endregion
    }
}
