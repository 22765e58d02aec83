using System;
using System.Globalization;
using LogParser.Interfaces;
using LogParser.Utilities;

namespace LogParser.Domain
{
    /// <summary>
    /// Represents a Timestamp in the Data Log.
    /// </summary>
    /// <seealso cref="LogParser.Interfaces.DataLogRecordBase" />
    public class DataLogTimeStamp : DataLogRecordBase
    {
        /// <summary>
        /// The range identifier (e.g. most significant bits)
        /// </summary>
        public const byte RangeIdentifier = 16;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataLogTimeStamp" /> class.
        /// </summary>
        /// <param name="length">The length.</param>
        /// <param name="originalBytes">The original bytes from the log that make up this record.</param>
        private DataLogTimeStamp(int length, byte[] originalBytes)
        {
            Length = length;
            OriginalBytes = originalBytes;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataLogTimeStamp" /> class.
        /// </summary>
        /// <param name="timeStamp">The time stamp.</param>
        /// <param name="length">The length.</param>
        /// <param name="originalBytes">The original bytes from the log that make up this record.</param>
        public DataLogTimeStamp(DateTime timeStamp, int length, byte[] originalBytes)
            : this(length, originalBytes)
        { RecordDate = timeStamp; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataLogTimeStamp" /> class.
        /// </summary>
        /// <param name="timeOffset">The time offset.</param>
        /// <param name="length">The length.</param>
        /// <param name="originalBytes">The original bytes from the log that make up this record.</param>
        public DataLogTimeStamp(short timeOffset, int length, byte[] originalBytes)
            : this(length, originalBytes)
        {
            // MinValue keeps IsTimeStampSet false until SetTimeStamp resolves the offset.
            RecordDate = DateTime.MinValue;
            TimeOffset = timeOffset;
        }

        /// <summary>
        /// Gets the record date.
        /// </summary>
        /// <value>
        /// The record date.
        /// </value>
        public DateTime RecordDate { get; private set; }

        /// <summary>
        /// Gets the time offset.
        /// </summary>
        /// <value>
        /// The time offset.
        /// </value>
        public short TimeOffset { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance has a preceding time stamp set.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is time stamp set; otherwise, <c>false</c>.
        /// </value>
        public bool IsTimeStampSet { get { return RecordDate > DateTime.MinValue; } }

        /// <summary>
        /// Gets a value indicating whether this instance is the time stamp.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is time stamp; otherwise, <c>false</c>.
        /// </value>
        public bool IsFullTimeStamp { get { return Length == 5; } }

        /// <summary>
        /// Determines whether this instance is a data log time stamp
        /// </summary>
        /// <param name="firstByte">The first byte of the potential data log event.</param>
        /// <returns>
        ///   <c>true</c> if this instance is a data log time stamp; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsDataLogTimeStamp(byte firstByte)
        {
            // The high nibble identifies a timestamp (0x10), and the low nibble gives how many
            // bytes follow.
            return ((firstByte & 0xF0) == RangeIdentifier);
        }

        /// <summary>
        /// Parses the specified data block.
        /// </summary>
        /// <param name="dataBlock">The data block.</param>
        /// <param name="index">The index.</param>
        /// <returns>DataLogTimeStamp.</returns>
        public static DataLogTimeStamp Parse(byte[] dataBlock, int index)
        {
            // This buffer is sized for the largest form, the 4-byte Unix time.
            var originalBytes = new byte[4];
            try
            {
                var firstByte = dataBlock[index];
                var numBytesToRead = GetRecordIdentifier(firstByte);
                switch (numBytesToRead)
                {
                    case (byte)DateTimeByteReadCount.None:
                        {
                            // With no bytes following, the offset is 1 second and the record takes
                            // 1 byte.
                            return new DataLogTimeStamp(1, 1, originalBytes);
                        }
                    case (byte)DateTimeByteReadCount.One:
                        {
                            Buffer.BlockCopy(dataBlock, index + 1, originalBytes, 0, numBytesToRead);
                            // With one byte, the high byte stays 0, so the offset runs from 0 to
                            // 255 seconds and the record takes 2 bytes.
                            return new DataLogTimeStamp(BitConverter.ToInt16(originalBytes, 0), 2, originalBytes);
                        }
                    case (byte)DateTimeByteReadCount.Two:
                        {
                            Buffer.BlockCopy(dataBlock, index + 1, originalBytes, 0, numBytesToRead);
                            // With two bytes, the offset is a signed 16-bit value and the record
                            // takes 3 bytes.
                            return new DataLogTimeStamp(BitConverter.ToInt16(originalBytes, 0), 3, originalBytes);
                        }
                    case (byte)DateTimeByteReadCount.Four:
                        {
                            // Unix Time.
                            Buffer.BlockCopy(dataBlock, index + 1, originalBytes, 0, numBytesToRead);
                            // A 4-byte Unix time is a full timestamp; Length 5 is what makes
                            // IsFullTimeStamp true.
                            var ts = LogRecordBase.ParseDate(originalBytes).ToGmtFromUniversalUnixTime();
                            return new DataLogTimeStamp(ts, 5, originalBytes);
                        }
                    default:
                        {
                            break;
                        }
                }
            }
            catch (Exception)
            {
                //Couds mean too many bytes Declared
                //Fall through
            }
            // An unknown byte count, or data running past the end, gives null.
            return null;
        }

        /// <summary>
        /// Sets the time stamp.
        /// </summary>
        /// <param name="lastFullTimeStamp">The last full time stamp.</param>
        public void SetTimeStamp(DateTime lastFullTimeStamp)
        {
            // Offset timestamps are relative to the last full timestamp. For example, 10:00:00
            // plus an offset of 30 gives 10:00:30.
            RecordDate = lastFullTimeStamp.AddSeconds(TimeOffset);
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            if (IsTimeStampSet)
            {
                return RecordDate.ToString("yyyy-MM-dd HH:mm:ss");
            }

            // This is printed until a reference time has been applied with SetTimeStamp.
            return TimeOffset.ToString(CultureInfo.InvariantCulture) + " (Reference DateTime not set.";
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString(bool showRestricted)
        {
            return ToString();
        }
    }
}
