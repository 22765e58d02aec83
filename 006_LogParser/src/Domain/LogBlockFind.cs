using System;
using LogParser.Utilities;

namespace LogParser.Domain
{
    /// <summary>
    /// Provides functionality to find a log block in the file (if it exists) at 
    /// later times than parsing it. This allows a user to scroll in the file to
    /// investigate the log file.
    /// </summary>
    public static class LogBlockFind
    {
        /// <summary>
        /// Finds the index in the file of the specified Log block and returns it.
        /// </summary>
        /// <param name="bytes">The bytes.</param>
        /// <param name="blockCode">The block code.</param>
        /// <returns>byte[].</returns>
        public static byte[] ExtractBlock(byte[] bytes, char blockCode)
        {
            int startIndex;
            uint length;
            BlockIndices(bytes, blockCode, out startIndex, out length);

            // A block that is absent or empty gives null rather than an empty array.
            if (length > 0)
            {
                var dest = new byte[length];
                Array.Copy(bytes, startIndex, dest, 0, length);
                return dest;
            }

            return null;
        }

        /// <summary>
        /// Increments the pointer until after the block's identifier is read.
        /// The data after this is the log records
        /// </summary>
        /// <param name="bytes">The bytes.</param>
        /// <param name="blockCode">The block code.</param>
        /// <param name="startIndex">Index of the start.</param>
        /// <param name="length">The length.</param>
        private static void BlockIndices(byte[] bytes, char blockCode, out int startIndex, out uint length)
        {
            var logReaderBlockHeader = new[]
            {
                (byte)255, (byte)147, (byte)147, (byte)255, Convert.ToByte('['), Convert.ToByte(blockCode),
                Convert.ToByte(']'), Convert.ToByte(' ')
            };

            var stopBlockHeader = new[] { (byte)255, (byte)147, (byte)147, (byte)255, Convert.ToByte('[') };

            // A match at position 0, a block at the very start of the data, is found too.
            startIndex = bytes.IndexOfArray(logReaderBlockHeader, 0);
            if (startIndex >= 0)
            {
                // The returned data starts after the 8-byte "[X] " header, so the header itself is
                // excluded.
                startIndex = startIndex + logReaderBlockHeader.Length;
                // The block ends at the next block header of any code; the search begins one byte
                // past the data start.
                var stopIndex = bytes.IndexOfArray(stopBlockHeader, (uint)startIndex + 1);
                if (stopIndex < 0)
                {
                    // When no further block follows, the block runs to the end of the file.
                    stopIndex = bytes.Length;
                }

                length = (uint)(stopIndex - startIndex);
            }
            else
            {
                length = 0;
            }
        }
    }
}
