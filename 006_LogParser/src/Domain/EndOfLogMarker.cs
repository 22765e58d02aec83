using System;
using System.Collections.Generic;
using LogParser.Interfaces;
using LogParser.Utilities;

namespace LogParser.Domain
{
    /// <summary>
    /// Represents an End Of Log_Marker ([255][255][255][255]) in the log file.
    /// </summary>
    public class EndOfLogMarker : IDataLogRecord
    {
        //[255][255][255][255]
        private static readonly List<byte> _contents = new List<byte> { 255, 255, 255, 255 };

        /// <summary>
        /// Initializes a new instance of the <see cref="EndOfLogMarker"/> class.
        /// </summary>
        public EndOfLogMarker()
        {
            OriginalBytes = _contents.ToArray();
        }

        /// <summary>
        /// Gets the bytes for the end of log marker.
        /// </summary>
        /// <value>
        /// The collection of bytes.
        /// </value>
        public static byte[] Contents { get { return _contents.ToArray(); } }

        /// <summary>
        /// Gets the length of the end of log marker.
        /// </summary>
        /// <value>
        /// The length.
        /// </value>
        public int Length { get { return _contents.Count; } }

        /// <summary>
        /// Gets the original bytes.
        /// </summary>
        /// <value>
        /// The original bytes.
        /// </value>
        public byte[] OriginalBytes { get; private set; }

        /// <summary>
        /// Determines whether the specified data log holds an end of log marker at the index.
        /// </summary>
        /// <param name="dataLog">The data log.</param>
        /// <param name="index">The index.</param>
        /// <returns><c>true</c> if the data log holds an end of log marker at the index; otherwise, <c>false</c>.</returns>
        public static bool IsEndOfLogMarker(byte[] dataLog, uint index)
        {
            try
            {
                // Each call gets its own copy, so the shared list is never exposed.
                var searchBytes = _contents.ToArray();
                // Any exception, for example from an index near the end of the data, counts as no
                // marker.
                return dataLog.ContainsAt(searchBytes, index);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents this instance.</returns>
        public override string ToString()
        {
            return "End of File (EOF)";
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents this instance.</returns>
        public string ToString(bool showRestricted)
        {
            // The marker has nothing restricted, so the flag has no effect.
            return ToString();
        }
    }
}
