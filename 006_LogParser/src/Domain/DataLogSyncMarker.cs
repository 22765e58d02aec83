using System;
using System.Collections.Generic;
using LogParser.Interfaces;
using LogParser.Utilities;

namespace LogParser.Domain
{
    /// <summary>
    /// Represents a Synchronization Marker ([255][165][165][255]) in the log file.
    /// </summary>
    public class DataLogSyncMarker : IDataLogRecord
    {
        //[255][165][165][255]
        private static readonly List<byte> _contents = new List<byte> { 255, 165, 165, 255 };

        /// <summary>
        /// Initializes a new instance of the <see cref="DataLogSyncMarker"/> class.
        /// </summary>
        public DataLogSyncMarker()
        {
            // A fresh copy is made each time so that callers cannot alter the shared marker bytes.
            OriginalBytes = _contents.ToArray();
        }

        /// <summary>
        /// Gets the bytes for the sync marker.
        /// </summary>
        /// <value>
        /// The collection of bytes.
        /// </value>
        public static byte[] Contents { get { return _contents.ToArray(); } }

        /// <summary>
        /// Gets the length of the sync marker.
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
        /// Determines whether the [is data log sync marker] [the specified data log].
        /// </summary>
        /// <param name="dataLog">The data log.</param>
        /// <param name="index">The index.</param>
        /// <returns><c>true</c> if the [is data log sync marker] [the specified data log]; otherwise, <c>false</c>.</returns>
        public static bool IsDataLogSyncMarker(byte[] dataLog, uint index)
        {
            try
            {
                // Any exception from the comparison, such as an index past the end, is reported as
                // "no marker".
                return dataLog.ContainsAt(Contents, index);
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
            return "Synchronization Marker";
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents this instance.</returns>
        public string ToString(bool showRestricted)
        {
            // The marker has no restricted content, so the flag is ignored.
            return ToString();
        }
    }
}
