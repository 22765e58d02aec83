/*
 * Models an MGC unit configuration record as a fixed sequence of fields, each tagged with a
 * SerializationSequence index and, for strings and byte arrays, a length. Raw slots hold exactly
 * what is serialized, and untagged companion properties convert them to typed or readable forms
 * such as flags, a two-line message, a language, a scaled percentage, a date and a dotted firmware
 * version. Fixed-width strings are NUL-padded, and byte-array slots accept only arrays of their
 * exact size; while unset they read back as zero-filled arrays. The constructor passes three
 * values to the base class and then applies FactoryDefaults, which parses a zeroed buffer before
 * writing specific defaults. ToString and Header produce matching CSV data and header lines.
 */
using System;
using System.Text;
using DALRERIX.Config.Interfaces;
using DALRERIX.Config.Utils;
using SerializationSequencer.Attributes;

namespace DALRERIX.Config.Mgc
{
    public class MgcUnit : UnitBaseMgc, IUnit
    {

        public enum DebugLevels : byte
        {
            Trace = 0,
            Debug = 1,
            Info = 2,
            Warn = 3,
            Error = 4,
            Off = 5
        }

        public enum DebugType : byte
        {
            Misc = 0
        }

        /// <summary>
        /// Each member's numeric value is the byte stored in LanguageRaw. A raw byte above 5 still
        /// casts to Languages but matches no name, so ToString prints it as a number.
        /// </summary>
        public enum Languages : byte
        {
            English = 0,
            German = 1,
            French = 2,
            Spanish = 3,
            Italian = 4,
            Portuguese = 5
        }

        private ushort _unitOptionsRaw;
        [SerializationSequence(0, typeof(ushort))]
        public ushort _UnitOptionsRaw
        {
            get { return _unitOptionsRaw; }
            set { _unitOptionsRaw = value; }
        }
        /// <summary>
        /// Plain casts view the raw 16-bit slot as UnitOptionsFlags, so bits with no named flag
        /// survive a read and write round trip unchanged.
        /// </summary>
        public UnitOptionsFlags UnitOptions
        {
            get { return ( UnitOptionsFlags ) _UnitOptionsRaw; }
            set { _UnitOptionsRaw = ( ushort ) value; }
        }

        private string _userMsgTop;

        /// <summary>
        /// The setter pads to 23 characters with NULs, and an unset or null value reads back as 23
        /// NULs. PadRight never shortens, so a 25-character string is stored as 25 characters; the
        /// 23 in the attribute matches the pad width.
        /// </summary>
        [SerializationSequence(1, 23, typeof (string))]
        public string UserMsgTop
        {
            get { return _userMsgTop ?? string.Empty.PadRight(23, '\0'); }
            set { _userMsgTop = value == null ? string.Empty.PadRight(23, '\0') : value.PadRight(23, '\0'); }
        }

        private byte _userMsgTopNullByte;

        /// <summary>
        /// This is a separate single byte tagged directly after the 23-character top message. Its
        /// accessors are the only code in this class that touch it.
        /// </summary>
        [SerializationSequence(2, typeof (byte))]
        public byte _userMsgTopNull
        {
            get { return _userMsgTopNullByte; }
            set { _userMsgTopNullByte = value; }
        }

        private string _userMsgBot;
        /// <summary>
        /// This follows the same padding rules as UserMsgTop: 23 NUL-padded characters, and a null
        /// value becomes 23 NULs.
        /// </summary>
        [SerializationSequence(3, 23, typeof(string))]
        public string UserMsgBot
        {
            get { return _userMsgBot ?? string.Empty.PadRight(23, '\0'); }
            set { _userMsgBot = value == null ? string.Empty.PadRight(23, '\0') : value.PadRight(23, '\0'); }
        }

        private byte _userMsgBotNullByte;

        [SerializationSequence(4, typeof (byte))]
        public byte _userMsgBotNull
        {
            get { return _userMsgBotNullByte; }
            set { _userMsgBotNullByte = value; }
        }

        /// <summary>
        /// This combines both message slots into one text, with the padding NULs removed and the
        /// lines joined by Environment.NewLine.
        /// </summary>
        public string UserMsg
        {
            get { return UserMsgTop.Replace("\0", "") + Environment.NewLine + UserMsgBot.Replace("\0", ""); }
            set
            {
                // Removing carriage returns first lets both "\r\n" and "\n" split the same way.
                // For example, "AB\r\nCD\r\nEF" becomes Top "AB" and Bot "CD", and the third line
                // is dropped. A null value throws on Replace.
                string[] msgStr = value.Replace("\r", "").Split('\n');
                UserMsgTop = msgStr[ 0 ];
                // A single-line value clears the bottom message to 23 NULs instead of leaving the
                // old text in place.
                UserMsgBot = msgStr.Length > 1 ? msgStr[ 1 ] : "";
            }
        }

        private ushort _confBeepIntervalS;
        [SerializationSequence(5, typeof(ushort))]
        public ushort ConfBeepIntervalS
        {
            get { return _confBeepIntervalS; }
            set { _confBeepIntervalS = value; }
        }

        private ushort _confFlashIntervalS;
        [SerializationSequence(6, typeof(ushort))]
        public ushort ConfFlashIntervalS
        {
            get { return _confFlashIntervalS; }
            set { _confFlashIntervalS = value; }
        }

        private byte _languageRaw;
        [SerializationSequence(7, typeof(byte))]
        public byte LanguageRaw
        {
            get { return _languageRaw; }
            set { _languageRaw = value; }
        }
        
        /// <summary>
        /// This casts between the enum and LanguageRaw without checking the range.
        /// </summary>
        public Languages Language
        {
            get { return ( Languages ) LanguageRaw; }
            set { LanguageRaw = ( byte ) value; }
        }

        private byte _lelByVolAt500LelScaled;
        [SerializationSequence(8, typeof(byte))]
        public byte LelByVolAt500LelRaw
        {
            get { return _lelByVolAt500LelScaled; }
            set { _lelByVolAt500LelScaled = value; }
        }

        /// <summary>
        /// The raw byte holds tenths. A raw value of 25 reads as 2.5. Setting 2.46 gives 24.6 + 0.5
        /// = 25.1, and the cast truncates that to 25, so adding 0.5 rounds to the nearest tenth.
        /// Values above 25.54 scale past 255, and the explicit decimal-to-byte conversion then
        /// throws OverflowException.
        /// </summary>
        public decimal LelByVolAt500Lel
        {
            get { return LelByVolAt500LelRaw / 10M; }
            set { LelByVolAt500LelRaw = ( Byte ) ( value * 10M + 0.5M ); }
        }

        private byte _activityLedPeriod;
        [SerializationSequence(9, typeof(byte))]
        public byte activityLedPeriod
        {
            get { return _activityLedPeriod; }
            set { _activityLedPeriod = value; }
        }
        
        private byte[] _future1;
        private const int SizeofFuture1 = 71;

        /// <summary>
        /// Every byte-array slot in this class follows this pattern. The getter returns the stored
        /// array itself once one is set, so element writes change the record. While unset it
        /// returns a new zeroed array each time, so writes into that array are lost. The setter
        /// silently ignores null and wrong-length arrays.
        /// </summary>
        [SerializationSequence(10, SizeofFuture1, typeof(byte[]))]
        public byte[] _Future1
        {
            get { return _future1 ?? new byte[SizeofFuture1]; }
            set
            {
                if (value != null && (value.Length == SizeofFuture1))
                {
                    _future1 = value;
                }
            }
        }

        /// <summary>
        /// Starting from string.Empty keeps the getter's PadRight from running on null. An unset
        /// serial therefore reads as 10 NULs, and setting null does the same.
        /// </summary>
        private string _serial = string.Empty;
        [SerializationSequence(11, 10, typeof(string))]
        public string Serial
        {
            get { return _serial.PadRight(10, '\0'); }
            set { _serial = value == null ? string.Empty.PadRight(10, '\0') : value.PadRight(10, '\0'); }
        }

        private ushort _spacer;
        [SerializationSequence(12, typeof (ushort))]
        public ushort Spacer
        {
            get { return _spacer; }
            set { _spacer = value; }
        }

        private uint _killDate;
        [SerializationSequence(13, typeof(uint))]
        public UInt32 KillDateSecs
        {
            get { return _killDate; }
            set { _killDate = value; }
        }
        /// <summary>
        /// This converts to and from the stored seconds in KillDateSecs through the UnixTime
        /// helpers.
        /// </summary>
        public DateTime KillDate
        {
            get { return UnixTime.ToDateTime(KillDateSecs); }
            set { KillDateSecs = UnixTime.FromDateTime(value); }
        }

        private byte[] _batCapacity;
        private const int SizeofBatCapacity = 40;
        /// <summary>
        /// These are forty capacity bytes. ToString writes them as four CSV columns of ten
        /// space-separated values each, and Header names those four columns.
        /// </summary>
        [SerializationSequence(14, SizeofBatCapacity, typeof(byte[]))]
        public byte[] BatCapacity
        {
            get { return _batCapacity ?? new byte[SizeofBatCapacity]; }
            set
            {
                if (value != null && (value.Length == SizeofBatCapacity))
                {
                    _batCapacity = value;
                }
            }
        }

        private byte[] _future2;
        private const int SizeofFuture2 = 7;
        [SerializationSequence(15, SizeofFuture2, typeof(byte[]))]
        public byte[] _Future2
        {
            get { return _future2 ?? new byte[SizeofFuture2]; }
            set
            {
                if (value != null && (value.Length == SizeofFuture2))
                {
                    _future2 = value;
                }
            }
        }

        private byte[] _debugLevel;
        /// <summary>
        /// This is a one-byte array rather than a byte or a DebugLevels value. Only an array of
        /// length 1 is accepted, and ToString prints element 0 as a number.
        /// </summary>
        [SerializationSequence(16, 1, typeof(byte[]))]
        public byte[] DebugLevel
        {
            get { return _debugLevel ?? new byte[1]; }
            set
            {
                if (value != null && (value.Length == 1))
                {
                    _debugLevel = value;
                }
            }
        }

        private byte[] _fwVersion;
        private const int SizeofFwVersion = 3;
        [SerializationSequence(17, SizeofFwVersion, typeof(byte[]))]
        public byte[] FwVersionBytes
        {
            get { return _fwVersion ?? new byte[SizeofFwVersion]; }
            set
            { 
                if (value != null && (value.Length == SizeofFwVersion)) { _fwVersion = value; }
            }
        }

        /// <summary>
        /// The getter formats the three bytes as "major.minor.patch", so {1, 2, 3} reads as
        /// "1.2.3".
        /// </summary>
        public string FwVersion
        {
            get { return string.Format( "{0}.{1}.{2}", FwVersionBytes[0], FwVersionBytes[1], FwVersionBytes[2] ); }
            set
            {
                // Null, empty and strings that do not split into exactly three parts (such as
                // "1.2") leave the stored version unchanged.
                if (!string.IsNullOrEmpty(value))
                {
                    string[] parts = value.Split('.');
                    if (parts.Length == 3)
                    {
                        _fwVersion = new byte[3];
                        // A part that fails to parse, for example "x" or "300", makes TryParse
                        // write 0. So "1.x.300" stores {1, 0, 0}.
                        Byte.TryParse(parts[0], out _fwVersion[0]);
                        Byte.TryParse(parts[1], out _fwVersion[1]);
                        Byte.TryParse(parts[2], out _fwVersion[2]);
                    }
                }
            }
        }

        /// <summary>
        /// This packs the three bytes big-endian into the low 24 bits. For example, {1, 2, 3}
        /// becomes 0x010203, which is 66051. Shifts bind tighter than |, so the expression needs no
        /// extra parentheses.
        /// </summary>
        public uint FwVersionHex
        {
            get { return ( uint ) FwVersionBytes[ 0 ] << 16 |( uint ) FwVersionBytes[ 1 ] << 8 | FwVersionBytes[ 2 ]; }
            // The setter always builds a 3-byte array, so FwVersionBytes accepts it. Bits above 23
            // are dropped: 0x01020304 stores {0x02, 0x03, 0x04}.
            set { FwVersionBytes = new[] { ( byte ) ( value >> 16 ), ( byte ) ( value >> 8 ), ( byte ) value }; }
        }

        private byte _powerOffFlag;
        [SerializationSequence(18, typeof(byte))]
        public byte PowerOffFlag
        {
            get { return _powerOffFlag; }
            set { _powerOffFlag = value; }
        }

        private byte _eventLogOffset;
        [SerializationSequence(19, typeof(byte))]
        public byte EventLogOffset
        {
            get { return _eventLogOffset; }
            set { _eventLogOffset = value; }
        }

        private byte _bumpLogOffset;
        [SerializationSequence(20, typeof(byte))]
        public byte BumpLogOffset
        {
            get { return _bumpLogOffset; }
            set { _bumpLogOffset = value; }
        }

        private byte _calLogOffset;
        [SerializationSequence(21, typeof(byte))]
        public byte CalLogOffset
        {
            get { return _calLogOffset; }
            set { _calLogOffset = value; }
        }

        private byte _dummyLog;
        [SerializationSequence(22, typeof(byte))]
        public byte DummyLog
        {
            get { return _dummyLog; }
            set { _dummyLog = value; }
        }

        private uint _dataLogOffset;
        [SerializationSequence(23, typeof(uint))]
        public uint DataLogOffset 
        {
            get { return _dataLogOffset; }
            set { _dataLogOffset = value; }
        }

        private uint _dataLogOffsetOldest;
        [SerializationSequence(24, typeof(uint))]
        public uint DataLogOffsetOldest
        {
            get { return _dataLogOffsetOldest; }
            set { _dataLogOffsetOldest = value; }
        }

        private uint _dataLogOffsetLast;
        [SerializationSequence(25, typeof(uint))]
        public uint DataLogOffsetLast
        {
            get { return _dataLogOffsetLast; }
            set { _dataLogOffsetLast = value; }
        }

        private byte[] _future3;
        const int SizeofFuture3 = 16;
        [SerializationSequence(26, SizeofFuture3, typeof(byte[]))]
        public byte[] _Future3
        {
            get { return _future3 ?? new byte[SizeofFuture3]; }
            set
            {
                if (value != null && (value.Length == SizeofFuture3))
                {
                    _future3 = value;
                }
            }
        }

        private UInt32 _totalAlarmDuration;
        [SerializationSequence(27, typeof(uint))]
        public UInt32 TotalAlarmDuration
        {
            get { return _totalAlarmDuration; }
            set { _totalAlarmDuration = value; }
        }

        private UInt32 _totalRunTime;
        [SerializationSequence(28, typeof(uint))]
        public UInt32 TotalRunTime
        {
            get { return _totalRunTime; }
            set { _totalRunTime = value; }
        }
        private UInt16 _numPowerOns;
        [SerializationSequence(29, typeof(ushort))]
        public UInt16 NumPowerOns
        {
            get { return _numPowerOns; }
            set { _numPowerOns = value; }
        }

        private UInt16 _numBatteryShutdowns;
        [SerializationSequence(30, typeof(ushort))]
        public UInt16 NumBatteryShutdowns
        {
            get { return _numBatteryShutdowns; }
            set { _numBatteryShutdowns = value; }
        }

        private UInt16 _powerCyclesUnexpected;
        [SerializationSequence(31, typeof(ushort))]
        public UInt16 NumUnexpectedPowerCycles
        {
            get { return _powerCyclesUnexpected; }
            set { _powerCyclesUnexpected = value; }
        }

        private UInt16 _numBumps;
        [SerializationSequence(32, typeof(ushort))]
        public UInt16 NumBumps
        {
            get { return _numBumps; }
            set { _numBumps = value; }
        }

        private UInt16 _numEvents;
        [SerializationSequence(33, typeof(ushort))]
        public UInt16 NumEvents
        {
            get { return _numEvents; }
            set { _numEvents = value; }
        }

        private UInt16 _numCalibrations;
        [SerializationSequence(34, typeof(ushort))]
        public UInt16 NumCalibrations
        {
            get { return _numCalibrations; }
            set { _numCalibrations = value; }
        }

        private UInt16 _numIrConnections;
        [SerializationSequence(35, typeof(ushort))]
        public UInt16 NumIrConnections
        {
            get { return _numIrConnections; }
            set { _numIrConnections = value; }
        }

        private UInt16 _future4;
        [SerializationSequence(36, typeof(ushort))]
        public ushort _Future4  
        {
            get { return _future4; }
            set { _future4 = value; }
        }

        private uint _crc32;
        [SerializationSequence(37, typeof(uint))]
        public uint Crc
        {
            get { return _crc32; }
            set { _crc32 = value; }
        }
        
        /// <summary>
        /// FactoryDefaults runs during construction, so a new instance always starts with the
        /// default values rather than unset fields.
        /// </summary>
        public MgcUnit() : base( 262152, 128, 64 )
        {
            FactoryDefaults();
        }

        /// <summary>
        /// Sealing the override keeps a derived class from replacing a virtual method that the
        /// constructor calls.
        /// </summary>
        public sealed override void FactoryDefaults()
        {
            // The zero-filled buffer of FullLen bytes goes to Parse first. Fields not assigned
            // below then take whatever that parse yields from zeros.
            Parse(new byte[FullLen], 0, 0);
            UnitOptions = UnitOptionsFlags.HasCh4Segment;
            UserMsgTop = "  SENSOR CO";
            UserMsgBot = "INSTRUMENTS";
            Serial = "M4SC000000";
            // A raw value of 25 makes LelByVolAt500Lel read 2.5.
            LelByVolAt500LelRaw = 25;
            // The literal has exactly 40 entries, matching SizeofBatCapacity. An array of any
            // other length would be ignored by the setter, leaving the value from the zero parse.
            BatCapacity = new byte[]{  10,  36,  67, 170, 219, 228, 235, 236, 239, 241,   0,  16,  40, 110, 158, 193, 223, 229, 233, 235,   0,   0,  13,  63,  98, 133, 183, 203, 216, 222,   0,   0,   0,   6,  23,  45, 105, 133, 157, 171};
        }

        /// <summary>
        /// This builds one comma-separated line whose columns follow Header's order. Commas inside
        /// the flags text and the messages become '|' so that the column count holds. The messages
        /// keep their NUL padding here, unlike UserMsg.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            // Unit Options
            sb.AppendFormat("{0},", UnitOptions.ToString().Replace(',', '|'));

            // msgs and beep/flash (local options)
            sb.AppendFormat("{0},{1},{2},{3},{4},{5},{6},",
                            UserMsgTop.Replace(',', '|'),
                            UserMsgBot.Replace(',', '|'),
                            ConfBeepIntervalS,
                            ConfFlashIntervalS,
                            Language,
                            LelByVolAt500Lel,
                            activityLedPeriod);

            // serial#, spacer and kill date
            sb.AppendFormat("{0},{1},{2},", Serial, Spacer, KillDate);

            // Battery capacity
            sb.AppendFormat("{0} {1} {2} {3} {4} {5} {6} {7} {8} {9},", BatCapacity[0], BatCapacity[ 1], BatCapacity[ 2], BatCapacity[ 3], BatCapacity[ 4], BatCapacity[ 5], BatCapacity[ 6], BatCapacity[ 7], BatCapacity[ 8], BatCapacity[ 9]);
            // Each group of ten battery values is one column, with its values separated by spaces
            // rather than commas.
            sb.AppendFormat("{0} {1} {2} {3} {4} {5} {6} {7} {8} {9},", BatCapacity[10], BatCapacity[11], BatCapacity[12], BatCapacity[13], BatCapacity[14], BatCapacity[15], BatCapacity[16], BatCapacity[17], BatCapacity[18], BatCapacity[19]);
            sb.AppendFormat("{0} {1} {2} {3} {4} {5} {6} {7} {8} {9},", BatCapacity[20], BatCapacity[21], BatCapacity[22], BatCapacity[23], BatCapacity[24], BatCapacity[25], BatCapacity[26], BatCapacity[27], BatCapacity[28], BatCapacity[29]);
            sb.AppendFormat("{0} {1} {2} {3} {4} {5} {6} {7} {8} {9},", BatCapacity[30], BatCapacity[31], BatCapacity[32], BatCapacity[33], BatCapacity[34], BatCapacity[35], BatCapacity[36], BatCapacity[37], BatCapacity[38], BatCapacity[39]);

            // Debug Level
            sb.AppendFormat("{0},", DebugLevel[0]);

            // Fw Version and PowerDown Flag
            sb.AppendFormat("{0},{1},", FwVersion, PowerOffFlag);

            // log offsets
            sb.AppendFormat("{0},{1},{2},{3},{4},{5},{6},",
                            EventLogOffset,
                            BumpLogOffset,
                            CalLogOffset,
                            DummyLog,
                            DataLogOffset,
                            DataLogOffsetOldest,
                            DataLogOffsetLast);

            // Totals
            sb.AppendFormat("{0},{1},{2},{3},", TotalAlarmDuration, TotalRunTime, NumPowerOns, NumBatteryShutdowns);
            // The last group has no trailing comma, so the line ends cleanly at the last column.
            sb.AppendFormat("{0},{1},{2},{3},{4}", NumBumps, NumEvents, NumCalibrations, NumIrConnections, _Future4);
            return sb.ToString();
        }

        /// <summary>
        /// Column names must stay in the same order and count as the values ToString writes. Adding
        /// a field means changing both methods together.
        /// </summary>
        public override string Header()
        {
            var sb = new StringBuilder();
            // unit options
            sb.Append("UnitOptions,");

            // local options
            sb.Append("UserMsgTop,UserMsgBot,ConfBeepIntervalS,ConfFlashIntervalS,Language,LelByVol,ActivityLedPeriod,");

            // serial number etc
            sb.Append("SerialAscii,Spacer,KillDate,");

            // Battery Capacity
            sb.Append("Bat20,Bat0,Bat-10,Bat-20,");

            // Debug Level
            sb.Append("DebugLevel,");

            sb.Append("FwVersionStr,PowerOffFlag,");

            // log offsets
            sb.Append("EventLogOffset,BumpLogOffset,CalLogOffset,DummyLog,DataLogOffset,DataLogOffsetOldest,DataLogOffsetLast,");

            // Totals
            sb.Append("TotalAlarmDuration,PowerAvgDuration,NumPowerOns,NumBatteryShutdowns,");
            // The final name also has no trailing comma, matching ToString.
            sb.Append("NumBumps,NumEvents,NumCalibrations,NumIrConnections,_Future4");
            return sb.ToString();
        }
    }
}
