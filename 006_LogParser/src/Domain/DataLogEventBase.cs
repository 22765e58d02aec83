using LogParser.Interfaces;

namespace LogParser.Domain
{
    /// <summary>
    /// Base class for an event in the data log.
    /// </summary>
    /// <seealso cref="LogParser.Interfaces.IDataLogEvent" />
    public abstract class DataLogEventBase : DataLogRecordBase, IDataLogEvent
    {
        #region Constants

        /// <summary>
        /// This also comprises the entire range since there is only one valid option
        /// </summary>
        protected const byte RangeIdentifier = 3;

        /// <summary>
        /// The event code index
        /// </summary>
        protected const int EVENT_CODE_INDEX = 1;

        /// <summary>
        /// The event code length
        /// </summary>
        protected const int EVENT_CODE_LENGTH = 1;

        /// <summary>
        /// The event data index
        /// </summary>
        protected const int EVENT_DATA_INDEX = 2;

        /// <summary>
        /// The length of the event data
        /// </summary>
        protected const int EVENT_DATA_LENGTH = 2;

        #endregion

        #region Abstract Methods

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public abstract override string ToString();

        #endregion

        #region Protected Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DataLogEventBase"/> class.
        /// </summary>
        /// <seealso cref="LogParser.Interfaces.DataLogRecordBase" />
        protected DataLogEventBase()
            : this(0, 0, EventPassFail.NotApplicable, 0, null)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataLogEventBase"/> class.
        /// </summary>
        /// <param name="sensorNum">The sensor number.</param>
        /// <param name="eventCode">The event code.</param>
        /// <param name="eventStatus">The event status.</param>
        /// <param name="eventData">The event data.</param>
        /// <param name="originalBytes">The original bytes from the log that make up this record.</param>
        /// <seealso cref="LogParser.Interfaces.DataLogRecordBase" />
        protected DataLogEventBase(byte sensorNum, byte eventCode, EventPassFail eventStatus, ushort eventData,
                                   byte[] originalBytes)
        {
            // The parameterless constructor passes nulls here, so Length falls back to 2.
            SensorNum = sensorNum;
            EventTypeCode = eventCode;
            EventStatus = eventStatus;
            EventData = eventData;
            OriginalBytes = originalBytes;
            IsRestricted = false;
            // The Length here may differ from the 4 bytes that ParseGeneric later reads;
            // ParseGeneric does not update Length.
            Length = OriginalBytes == null ? 2 : OriginalBytes.Length;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the sensor number.
        /// </summary>
        /// <value>
        /// The sensor number.
        /// </value>
        public byte SensorNum { get; protected set; }

        /// <summary>
        /// Gets the event type code.
        /// </summary>
        /// <value>
        /// The event type code.
        /// </value>
        public byte EventTypeCode { get; protected set; }

        /// <summary>
        /// Gets the event status.
        /// </summary>
        /// <value>
        /// The event status.
        /// </value>
        public EventPassFail EventStatus { get; protected set; }

        /// <summary>
        /// Gets a value indicating whether this instance has event data.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has event data; otherwise, <c>false</c>.
        /// </value>
        public bool HasEventData { get; protected set; }

        /// <summary>
        /// Gets the event data.
        /// </summary>
        /// <value>
        /// The event data.
        /// </value>
        public ushort EventData { get; protected set; }

        /// <summary>
        /// Gets a value indicating whether the sensor that created the event is restricted.
        /// </summary>
        /// <value>
        /// <c>true</c> if [is restricted]; otherwise, <c>false</c>.
        /// </value>
        public bool IsRestricted { get; protected set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Determines whether this instance is a data log sensor event
        /// </summary>
        /// <param name="firstByte">The first byte of the potential data log event.</param>
        /// <returns>
        ///   <c>true</c> if this instance is a data log sensor event; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsDataLogSensorEvent(byte firstByte)
        {
            // Byte 0 holds the event range identifier, 3, in its range bits.
            return IsDataLogSensorRecord(firstByte, RangeIdentifier);
        }

        /// <summary>
        /// Parses the generic.
        /// </summary>
        /// <param name="dataBlock">The data block.</param>
        /// <param name="index">The index.</param>
        /// <returns><c>true</c> if successful, otherwise, <c>false</c>.</returns>
        protected bool ParseGeneric(byte[] dataBlock, int index)
        {
            try
            {
                // Every event record is 4 bytes: an identifier, a code with status, and 2 data
                // bytes.
                OriginalBytes = new byte[4];

                // The copy throws when fewer than 4 bytes remain after index, and the catch turns
                // that into false.
                System.Buffer.BlockCopy(dataBlock, index, OriginalBytes, 0, OriginalBytes.Length);

                SensorNum = (byte)GetRecordIdentifier(OriginalBytes[0]);
                // The low 6 bits are the event code and the top 2 bits are the pass/fail status.
                // For example, 0x85 gives code 5 and status 2.
                EventTypeCode = (byte)(OriginalBytes[EVENT_CODE_INDEX] & 0x3F);
                EventStatus = (EventPassFail)((OriginalBytes[EVENT_CODE_INDEX] & 0xC0) >> 6);
                var eventData = new byte[EVENT_DATA_LENGTH];
                System.Buffer.BlockCopy(OriginalBytes, EVENT_DATA_INDEX, eventData, 0, EVENT_DATA_LENGTH);
                // BitConverter uses machine byte order, which is little-endian on the usual .NET
                // platforms.
                EventData = System.BitConverter.ToUInt16(eventData, 0);

                return true;
            }
            catch
            {
                // Could mean too many bytes Declared
                return false;
            }
        }

        #endregion
    }
}
