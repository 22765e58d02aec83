namespace LogParser.Domain
{
    /// <summary>
    /// Represents the result of parsing a log block in a log file.
    /// </summary>
    public class LogBlockParseResult
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LogBlockParseResult" /> class.
        /// </summary>
        /// <param name="blockName">The name of the block.</param>
        /// <param name="result">The result.</param>
        public LogBlockParseResult(string blockName, ParseResult result)
        {
            // This pairs a block's name with how its parse went, so parse results can be reported
            // per block.
            Result = result;
            BlockName = blockName;
        }

        /// <summary>
        /// Gets the name of the block.
        /// </summary>
        /// <value>
        /// The name of the block.
        /// </value>
        public string BlockName { get; private set; }

        /// <summary>
        /// Gets the result.
        /// </summary>
        /// <value>
        /// The result.
        /// </value>
        public ParseResult Result { get; private set; }
    }
}
