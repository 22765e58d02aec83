namespace LogParser.Domain
{
    using global::LogParser.Interfaces;

    /// <summary>
    ///     Little container class for holding information on a file header type.
    /// </summary>
    public class LogFileHeaderType : ILogFileHeader
    {
        /// <summary>
        ///     Constructs a new instance of the <see cref="LogFileHeaderType" /> class.
        /// </summary>
        /// <param name="headerCode">The header code.</param>
        /// <param name="description">The description.</param>
        public LogFileHeaderType(char headerCode, string description)
        {
            // Stores the code and description unchanged; neither is validated, so a null
            // description is kept as given.
            this.Code = headerCode;
            this.Description = description;
        }

        /// <summary>
        ///     Gets the header code.
        /// </summary>
        /// <value>
        ///     The header code.
        /// </value>
        public char Code { get; private set; }

        /// <summary>
        ///     Gets the description of the log type.
        /// </summary>
        /// <value>
        ///     The description.
        /// </value>
        public string Description { get; private set; }
    }
} // namespace LogParser.Domain
