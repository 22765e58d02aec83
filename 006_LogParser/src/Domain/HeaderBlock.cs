namespace LogParser.Domain
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text;

    using global::LogParser.Exceptions;
    using global::LogParser.Utilities;

    /// <summary>
    ///     The header being block located at the top of the log file.
    /// </summary>
    public class HeaderBlock
    {
        /// <summary>
        ///     How long we expect the header to <b>ALWAYS</b> be.
        /// </summary>
        public const int EXPECTED_HEADER_LINES = 4;

        /// <summary>
        ///     The maximum product name length per T.1996.6170.
        /// </summary>
        private const int MAX_PRODUCT_NAME_LENGTH = 128;

        /// <summary>
        ///     The expected DateTime format.
        /// </summary>
        public const string DATE_TIME_FORMAT = "yyyy-MM-dd HH:mm:ss";

        /// <summary>
        /// New line byte array used for splitting the byte array.
        /// </summary>
        private static readonly byte[] _newLine = Encoding.UTF8.GetBytes(Environment.NewLine);

        /// <summary>
        ///     Constructs an instance of the <see cref="HeaderBlock" /> class.
        /// </summary>
        /// <param name="productName">Name of the product.</param>
        /// <param name="firmwareVersion">The firmware version.</param>
        /// <param name="serial">The serial.</param>
        /// <param name="userId">The user id.</param>
        /// <param name="logDateTime">The date time.</param>
        /// <param name="bytesRead">The number of bytes read once done processing.</param>
        public HeaderBlock(string productName, string firmwareVersion, string serial
                         , string userId, DateTime logDateTime, int bytesRead)
        {
            this.ProductName = productName;
            this.FirmwareVersion = firmwareVersion;
            this.Serial = serial;
            this.UserId = userId;
            this.LogDateTime = logDateTime;
            this.BytesRead = bytesRead;
        }

        /// <summary>
        ///     Name of the product.
        /// </summary>
        /// <value>
        ///     The name of the product.
        /// </value>
        public string ProductName { get; private set; }

        /// <summary>
        ///     The firmware version.
        /// </summary>
        /// <value>
        ///     The firmware version.
        /// </value>
        public string FirmwareVersion { get; private set; }

        /// <summary>
        ///     Unit serial number.
        /// </summary>
        /// <value>
        ///     The serial.
        /// </value>
        public string Serial { get; private set; }

        /// <summary>
        ///     User id of the worker dining the log.
        /// </summary>
        /// <value>
        ///     The user id.
        /// </value>
        public string UserId { get; private set; }

        /// <summary>
        ///     Gets the date time.
        /// </summary>
        /// <value>
        ///     The date time.
        /// </value>
        public DateTime LogDateTime { get; private set; }

        /// <summary>
        ///     How many bytes that were read when parsing the header block.
        /// </summary>
        /// <value>
        ///     The bytes read.
        /// </value>
        public int BytesRead { get; private set; }

        /// <summary>
        ///     Parses out the header block of a log file.
        /// </summary>
        /// <param name="headerLines">The header lines.</param>
        /// <param name="bytesRead">
        ///     The bytes read when processing the file - this will be used to determine where in the
        ///     file the next record should start.
        /// </param>
        /// <returns>
        ///     The <see cref="HeaderBlock" />.
        /// </returns>
        /// <exception cref="FileHeaderParsingException">can be thrown if a parsing error occurs.</exception>
        protected static HeaderBlock Parse(IList<string> headerLines, int bytesRead)
        {
            // Ensure that we're in an expected state.
            if (headerLines.Count() != EXPECTED_HEADER_LINES)
            {
                // This is thrown before the try block, so a wrong line count reaches the caller as
                // a plain ArgumentException, not a FileHeaderParsingException.
                throw new ArgumentException("Header does not contain enough lines.");
            }

            // Capture the information from the header lines.
            var productName = headerLines[0].Trim().Equals("MGC Disposable") ||
                headerLines[0].Trim().Equals("Multi Gas Clip Simple") ||
                headerLines[0].Trim().Equals("Multi Gas Clip Simple+")
                                  ? "MGC Simple"
                                  : headerLines[0];
            // All three listed legacy product names are folded into one display name, so later
            // code only has to match "MGC Simple" for these units.
            var firmwareVersion = headerLines[1];
            // Splits only at the first space, so the serial cannot contain a space but the user id
            // can. For example, "A123 John Smith" gives serial "A123" and user id "John Smith".
            var serialAndUserId = headerLines[2].Split(new[] { ' ' }, 2);
            var serial = serialAndUserId[0];
            // A line with no space means no user id; it becomes empty rather than null so the Trim
            // below cannot fail.
            var userId = serialAndUserId.Length == 2 ? serialAndUserId[1] : string.Empty;
            var dateTime = headerLines[3];

            /* Validate the parsed information - intentionally not throwing ArgumentNullException
            ** because the empty or null is going in the build exception to make it more contextual
            ** to the original error. */
            try
            {
                // Everything thrown inside this try is wrapped in FileHeaderParsingException, so
                // the specific message survives only as the inner exception.
                if (string.IsNullOrEmpty(productName))
                {
                    throw new ArgumentException("Product Name is empty.");
                }

                // This length check runs before trimming, so leading or trailing whitespace counts
                // toward the limit.
                if (productName.Length > MAX_PRODUCT_NAME_LENGTH)
                {
                    throw new ArgumentException("Product Name is too long.");
                }

                if (string.IsNullOrEmpty(firmwareVersion))
                {
                    throw new ArgumentException("Firmware Version is empty.");
                }

                if (string.IsNullOrEmpty(serial))
                {
                    throw new ArgumentException("Serial is empty.");
                }

                if (string.IsNullOrEmpty(dateTime))
                {
                    throw new ArgumentException("Date/Time is empty.");
                }

                // Trim leading and trailing whitespace.
                productName = productName.Trim();
                firmwareVersion = firmwareVersion.Trim();
                serial = serial.Trim();
                userId = userId.Trim();

                DateTime dtValue;

                // Exact invariant-culture parse: only "yyyy-MM-dd HH:mm:ss" with a 24-hour clock
                // is accepted, whatever the machine's locale is.
                if (!DateTime.TryParseExact(dateTime.Trim(), DATE_TIME_FORMAT, CultureInfo.InvariantCulture,
                                            DateTimeStyles.None, out dtValue))
                {
                    throw new ArgumentException(string.Format("Unable to parse the Date/Time: {0}.", dateTime.Trim()));
                }

                return new HeaderBlock(productName, firmwareVersion, serial, userId, dtValue, bytesRead);
            }
            catch (Exception ex)
            {
                throw new FileHeaderParsingException("Unable to parse log file headerType.", ex);
            }
        }

        /// <summary>
        ///     Parses out the first bytes of the file to build a <see cref="HeaderBlock" />.
        /// </summary>
        /// <param name="data">The first 256 bytes of the log file.</param>
        /// <returns>
        ///     The <see cref="HeaderBlock" />.
        /// </returns>
        /// <exception cref="FileHeaderParsingException">If we are unable to locate 4 newline characters (Environment.NewLine).</exception>
        public static HeaderBlock Parse(byte[] data)
        {
            // Works for both Windows and Linux; thus if this is being ran on a Linux server
            // it will still work.
            var count = data.IndexOfArray(_newLine, startIndex: 0, matchNumber: 4);
            // IndexOfArray is asked for the fourth newline; -1 means fewer than four were found
            // within the data passed in.
            if (count == -1)
            {
                throw new Exception("Unable to parse log file headerType.");
            }

            // count is the offset of the fourth newline, so the buffer holds the four header lines
            // without their final terminator.
            var buffer = new byte[count];
            Buffer.BlockCopy(data, 0, buffer, 0, buffer.Length);

            // Splitting on the individual newline characters with RemoveEmptyEntries drops the
            // empty pieces that "\r\n" would otherwise create. A blank header line is dropped too,
            // which leaves fewer than four lines and fails the count check.
            return Parse(
                Encoding.UTF8.GetString(buffer)
                        .Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries)
              , count + _newLine.Length);
        }

        /// <summary>
        /// User id is left out, so this text cannot be parsed back into the same header.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.AppendLine(this.ProductName);
            sb.AppendLine(this.FirmwareVersion);
            sb.AppendLine(this.Serial);
            sb.Append(this.LogDateTime.ToString(DATE_TIME_FORMAT));

            return sb.ToString();
        }
    }
}
