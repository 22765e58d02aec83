using Common.Logging;
using LogParser.Interfaces;

namespace LogParser.Domain
{
    /// <summary>
    /// Represents a Config Block in the log file.
    /// </summary>
    /// <seealso cref="LogParser.Interfaces.LogBlock" />
    public class ConfigBlock : LogBlock
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigBlock"/> class.
        /// </summary>
        public ConfigBlock()
            : base(LogFileHeaderTypeFactory.ConfigLogHeader)
        { }

        /// <summary>
        /// Gets the parsed config that was taken from the blockData.
        /// </summary>
        /// <value>
        /// The config.
        /// </value>
        public byte[] Config { get { return BlockData; } }

        /// <summary>
        /// Gets the number of records into which the block can parse the block data.
        /// This is released after the file has been parsed to conserve memory and most
        /// times is only used while parsing the file to make sure that it was not corrupt.
        /// </summary>
        /// <remarks>
        /// For a Data Block, it is the count of the records.
        /// For a Event Log, it is the count of the data lines.
        /// Each returns where the record was parsed.
        /// Most will only return 1 record.
        /// </remarks>
        public override int RecordCount { get { return BlockData != null ? 1 : 0; } }

        /// <summary>
        /// This outputs the information in the log block that were not able to be parsed.
        /// </summary>
        /// <param name="blockData"></param>
        /// <param name="configurationBlock">The configuration block read in (if available)</param>
        /// <param name="logger">The logger.</param>
        /// <returns></returns>
        public override ParseResult Parse(byte[] blockData, IProduct configurationBlock, ILog logger)
        {
            // The config block is kept as raw bytes and is never decoded, so this parse always
            // succeeds.
            BlockData = blockData;
            return ParseResult.Success;
        }

        /// <summary>
        /// Clears the records.
        /// </summary>
        public override void ClearRecords()
        {
            // After this, RecordCount drops to 0 and Config returns null.
            BlockData = null;
        }
    }
}
