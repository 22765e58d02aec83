using LogParser.Domain;
using Common.Logging;

namespace LogParser.Interfaces
{
    /// <summary>
    /// A log where each log record contains all the information necessary to parse the record.
    /// </summary>
    public interface ILogBlock
    {
        /// <summary>
        /// Parse fills the block's records and reports the outcome as a ParseResult.
        /// BlockNotIncluded is kept separate from Error.
        /// </summary>
        ILogFileHeader Header { get; }
	    string MarkerString { get; }
	    byte[] MarkerBytes { get; }
	    byte[] BlockData { get; }
        int RecordCount { get; }
        ParseResult Parse(byte[] blockData, IProduct configurationBlock, ILog logger);
        /// <summary>
        /// Discards parsed records so the block can be parsed again.
        /// </summary>
        void ClearRecords();
    }
}
