/*
 * Holds one fixed-layout configuration and counter record as typed properties and prints it as a
 * CSV row. Each stored field carries a SerializationSequence index from 0 to 55; strings and byte
 * arrays also give a fixed length, and together these set the field order and sizes that the base
 * class's Parse works with. Wrapper properties such as Language, LelByVolAt500Lel, KillDate,
 * UserMsg and FwVersion convert the raw stored values into friendlier forms. ToString and Header
 * must list the same columns in the same order, so a change to one needs the same change to the
 * other.
 */
using DALRERIX.Config.Interfaces;
using DALRERIX.Config.Utils;
using SerializationSequencer.Attributes;
using System;
using System.Linq;
using System.Text;

namespace DALRERIX.Config.MgcSimple
{
    public class MgcSimpleUnit : UnitBaseMgc, IUnit
    {

        /// <summary>
        /// Stored as a single byte through LanguageRaw, so the declaration order fixes the codes:
        /// English is 0 and Portuguese is 5. A raw byte outside that range still casts to the enum,
        /// just as an unnamed value.
        /// </summary>
        public enum Languages : byte
        {
            English,
            German,
            French,
            Spanish,
            Italian,
            Portuguese,
        }
        public enum DebugType : byte
        { 
            Misc = 0,
        }
        public enum DebugLevels : byte
        {
            /// <summary>
            /// Values run upward from Trace = 0 to Off = 5, so a larger number means a higher
            /// level.
            /// </summary>
            Trace = 0,
            Debug,
            Info,
            Warn,
            Error,
            Off,
        }

        public const uint NumSecPerDay = 86400;
        public const uint NumSecPerYear = 31558150;
        /// <summary>
        /// Integer division drops the remainder: 31558150 / 12 = 2629845.
        /// </summary>
        public const uint NumSecPerMonth = NumSecPerYear / 12;

        /// <summary>
        /// FactoryDefaults runs here, so every new instance starts with the default values rather
        /// than all zeros.
        /// </summary>
        public MgcSimpleUnit()
            : base(262152, 96, 64)
        {
            FactoryDefaults();
        }

        public override sealed void FactoryDefaults()
        {
            // Parse goes first because it fills the fields from a zero-filled buffer of FullLen
            // bytes. Any default set before this call would be overwritten.
            Parse(new byte[FullLen], 0, 0);
            UserMsgTop = "  NORTHWIND";            
            UserMsgBot = "INSTRUMENTS";
            LelByVolAt500LelRaw = 25;
            Serial = "D4SE000000";
		    //Life and battery remain
            LifeRemainSetMonthDays(24, 5);
            BatRemainS = 82051190;
		    //entering a detection gas passivation period:
		        DepassivationPeriodS = 675;	//11m 15s
		        DepassivationDurationMs=500;
        }


        private ushort _unitOptions;
        /// <summary>
        /// The first attribute argument is this field's position in the serialized sequence.
        /// Inserting a field means renumbering every field after it.
        /// </summary>
        [SerializationSequence(0, typeof(ushort))]
        public ushort _UnitOptionsRaw { get { return _unitOptions; } set { _unitOptions = value; } }
        /// <summary>
        /// Exposes the same 16 raw bits as UnitOptionsFlags. The cast does no checking, so bits
        /// with no named flag pass through unchanged.
        /// </summary>
        public UnitOptionsFlags UnitOptions
        {
            get
            {
                return (UnitOptionsFlags)_UnitOptionsRaw;
            }
            set
            {
                _UnitOptionsRaw = (ushort)value;
            }
        } 


        string _userMsgTop;
        /// <summary>
        /// The stored text is padded with '\0' to 23 characters, and a null value becomes 23 '\0'.
        /// PadRight never shortens a string, so a value of 23 or more characters is kept as given.
        /// </summary>
        [SerializationSequence(1, 23, typeof(string))]
        public string UserMsgTop
        {
            get { return _userMsgTop ?? string.Empty.PadRight(23, '\0'); }
            set
            {
                _userMsgTop = value == null ? String.Empty.PadRight(23, '\0') : value.PadRight(23, '\0'); 
            }
        }
        /// <summary>
        /// A separate one-byte field at index 2 follows the 23-character top line. It is not part
        /// of the string itself.
        /// </summary>
        byte _userMsgTopNullByte = 0;
        [SerializationSequence(2, typeof(byte))]
        public byte _userMsgTopNull
        {
            get { return _userMsgTopNullByte; }
            set { _userMsgTopNullByte = value; }
        }

        string _userMsgBot;
        [SerializationSequence(3, 23, typeof(string))]
        public string UserMsgBot
        {
            get { return _userMsgBot ?? string.Empty.PadRight(23, '\0'); }
            set
            {
                _userMsgBot = value == null ? String.Empty.PadRight(23, '\0') : value.PadRight(23, '\0'); 
            }
        }
        /// <summary>
        /// The one-byte field at index 4 that follows the bottom line works the same way as the one
        /// after the top line.
        /// </summary>
        byte _userMsgBotNullByte = 0;
        [SerializationSequence(4, typeof(byte))]
        public byte _userMsgBotNull
        {
            get { return _userMsgBotNullByte; }
            set { _userMsgBotNullByte = value; }
        }


        public string UserMsg
        {
            get 
            {
                // Strips the '\0' padding from both lines and joins them with Environment.NewLine.
                // The result reads as two lines even when both lines are empty.
                return UserMsgTop.Replace("\0","")+Environment.NewLine+UserMsgBot.Replace("\0","");
                
            }
            set 
            {
				// Removes '\r' and then splits on '\n', so both "\r\n" and "\n" line breaks work.
				// For "A\r\nB\nC" the top line is "A", the bottom line is "B", and "C" is dropped.
				// Only the first two lines are used, and value must not be null.
				var temp = value.Replace("\r", "").Split('\n');
                UserMsgTop = temp[0];
                // A value with no line break sets the bottom line to "", which the UserMsgBot
                // setter pads to 23 '\0'.
                UserMsgBot = temp.Length>1 ? temp[1]:"";
            }
        }

        ushort _beepInterval = 0;
        [SerializationSequence(5, typeof(ushort))]
        public ushort ConfBeepIntervalS
        {
            get { return _beepInterval; }
            set { _beepInterval = value; }
        }
        ushort _flashInterval = 0;
        [SerializationSequence(6, typeof(ushort))]
        public ushort ConfFlashIntervalS
        {
            get { return _flashInterval; }
            set { _flashInterval = value; }
        }

        byte _language;
        [SerializationSequence(7, typeof(byte))]
        public byte LanguageRaw
        {
            get { return _language; }
            set { _language = value; }
        }
        public Languages Language
        {
            get { return (Languages)LanguageRaw; }
            set { LanguageRaw = (byte)value; }
        }

        byte _lelScaleFactor;
        [SerializationSequence(8, typeof(byte))]
        public byte LelByVolAt500LelRaw
        {
            get { return _lelScaleFactor; }
            set { _lelScaleFactor = value; }
        }
        public decimal LelByVolAt500Lel 
        { 
            // The raw byte holds tenths, so a raw value of 25 reads as 2.5.
            get { return ((decimal)LelByVolAt500LelRaw) / 10; }
            // Adding .5 before the byte cast rounds halves up, since the cast truncates. For
            // example, 2.45 becomes 24.5 + .5 = 25. Any value of 25.55 or more gives 256 or more,
            // which an explicit decimal-to-byte conversion rejects with an OverflowException.
            set { LelByVolAt500LelRaw = (byte)(value * 10+.5m); }
        }

        byte _activityLedPeriod = 0;
        [SerializationSequence(9, typeof(byte))]
        public byte activityLedPeriod { get { return _activityLedPeriod; } set { _activityLedPeriod = value; } }

        byte[] _future1;
        const int _future1Len = 39;
        [SerializationSequence(10, _future1Len, typeof(byte[]))]
        public byte[] _Future1
        {
            // When nothing has been set, each read returns a new zero array, so writes into that
            // returned array are not kept. The setter ignores null and any array whose length is
            // not 39, which keeps the serialized slot at its fixed size.
            get { return _future1 ?? new byte[_future1Len]; }
            set { if (value != null && value.Length == _future1Len) _future1 = value; }
        }

		string _serial=string.Empty;
        [SerializationSequence(11, 10, typeof(string))]
        public string Serial
        {
            // Always returns at least 10 characters, padded with '\0'. The field starts as
            // string.Empty, so before any assignment it reads as 10 '\0'.
            get { return _serial.PadRight(10, '\0'); }
            set { _serial = value==null ?string.Empty.PadRight(10, '\0') : value.PadRight(10, '\0'); } //assume no more than 10 characters
        }

        ushort _spacer;
        [SerializationSequence(12, typeof(ushort))]
        public ushort Spacer { get { return _spacer; } set { _spacer = value; } }

        uint _killDate;
        [SerializationSequence(13, typeof(uint))]
		public uint KillDateSecs 
		{ 
			get 
			{ 
				return _killDate;
			}
			set 
			{ 
                _killDate = value;
			}
		}
        public DateTime KillDate
        {
            get
            {
                // Converts the raw seconds count to and from a DateTime through UnixTime. The
                // stored uint is the only state behind this property.
                return UnixTime.ToDateTime(KillDateSecs);
            }
            set
            {
                KillDateSecs = UnixTime.FromDateTime(value);
            }
        }


        uint _lifeRemainS;
        [SerializationSequence(14, typeof(uint))]
        public uint LifeRemainS
        {
            get { return _lifeRemainS; }
            set { _lifeRemainS = value; }
        }

        public byte LifeRemainMonths
        {
            get
            {
                // The byte cast keeps only the low 8 bits, so a month count above 255 wraps
                // around.
                return (byte)(LifeRemainS/NumSecPerMonth);
            }
        }

        public byte LifeRemainDays
        {
            get
            {
                // Takes the seconds left over after whole months and counts the whole days in
                // them. This gives 0 to 30, because a month here is 2629845 s, which is about 30.4
                // days.
                return (byte)((LifeRemainS % NumSecPerMonth) / NumSecPerDay);
            }
        }

        public void LifeRemainSetMonthDays(uint months, uint days)
        {
            // Adding NumSecPerDay - 1 counts the last day as a full day, so reading the value back
            // gives the same day count. The arithmetic is done in uint, so very large month counts
            // wrap around silently.
            LifeRemainS = months*NumSecPerMonth + days*NumSecPerDay + (NumSecPerDay-1);
        }

        uint _batRemainS = 0;
        [SerializationSequence(15, typeof(uint))]
        public uint BatRemainS
        {
            get { return _batRemainS; }
            set { _batRemainS = value; }
        }

        ushort _depassivationPeriodS;
        [SerializationSequence(16, typeof(ushort))]
        public ushort DepassivationPeriodS { get { return _depassivationPeriodS; } set { _depassivationPeriodS = value; } }
        
        ushort _depassivationDurationMs;
        [SerializationSequence(17, typeof(ushort))]
        public ushort DepassivationDurationMs { get { return _depassivationDurationMs; } set { _depassivationDurationMs = value; } }
	    
        byte _mipexErrRateLowPRetry;
        [SerializationSequence(18, typeof(byte))]
        public byte MipexErrRateLowPRetry { get { return _mipexErrRateLowPRetry; } set { _mipexErrRateLowPRetry = value; } }
        
        byte _mipexErrRateHighPRetry;
        [SerializationSequence(19, typeof(byte))]
        public byte MipexErrRateHighPRetry { get { return _mipexErrRateHighPRetry; } set { _mipexErrRateHighPRetry = value; } }
        
        byte _mipexErrRateConsecutiveRate;
        [SerializationSequence(20, typeof(byte))]
        public byte MipexErrRateConsecutiveRate { get { return _mipexErrRateConsecutiveRate; } set { _mipexErrRateConsecutiveRate = value; } }
        
        byte _mipexErrRateLowPRateMax;
        [SerializationSequence(21, typeof(byte))]
        public byte MipexErrRateLowPRateMax { get { return _mipexErrRateLowPRateMax; } set { _mipexErrRateLowPRateMax = value; } }
        
        byte _mipexErrRateHighPRateMax;
        [SerializationSequence(22, typeof(byte))]
        public byte MipexErrRateHighPRateMax { get { return _mipexErrRateHighPRateMax; } set { _mipexErrRateHighPRateMax = value; } }
        
        byte _mipexErrRateConsecutiveRateMax;
        [SerializationSequence(23, typeof(byte))]
        public byte MipexErrRateConsecutiveRateMax { get { return _mipexErrRateConsecutiveRateMax; } set { _mipexErrRateConsecutiveRateMax = value; } }


        byte[] _future2;
        const int _future2Len = 29;
        [SerializationSequence(24, _future2Len, typeof(byte[]))]
        public byte[] _Future2
        {
            // Works like _Future1, but the required length is 29.
            get { return _future2 ?? new byte[_future2Len]; }
            set { if (value != null && value.Length == _future2Len) _future2 = value; }
        }


        byte[] debugLevel; //array size = number of debug groups or blocks
        const int debugLevelLen = 1; //maps to number of debug groups or blocks
        [SerializationSequence(25, debugLevelLen, typeof(byte[]))]
        public byte[] DebugLevel
        {
            // The array length is fixed at debugLevelLen. Arrays of any other length are ignored,
            // and ToString reads only element 0.
            get { return debugLevel ?? new byte[debugLevelLen]; } 
            set 
            { 
                if (value != null && value.Length == debugLevelLen) 
                    debugLevel = value; 
            }
        }




        byte[] _fwVersionBytes;
        const int _fwVersionBytesLen = 3;
        [SerializationSequence(26, _fwVersionBytesLen, typeof(byte[]))]
        public byte[] FwVersionBytes
        {
            // The fixed length of 3 lets FwVersion and FwVersionHex index elements 0 to 2 without
            // checking.
            get { return _fwVersionBytes ?? new byte[_fwVersionBytesLen]; }
            set { if (value != null && value.Length == _fwVersionBytesLen) _fwVersionBytes = value; }
        }
        public string FwVersion
        {
            get 
            { 
                // Prints each byte as a decimal number, so the bytes 1, 2, 3 read as "1.2.3".
                return string.Format("{0}.{1}.{2}", FwVersionBytes[0], FwVersionBytes[1], FwVersionBytes[2]); 
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    // Only input that splits into exactly three parts replaces the bytes. Null,
                    // empty input or the wrong number of parts leaves the old version unchanged.
                    var split = value.Split('.');
                    if (split.Length == 3)
                    {
                        _fwVersionBytes = new byte[3];
                        // A part that fails to parse, such as "x" or "300", is left as 0 by
                        // TryParse. For example, "1.2.x" stores 1, 2, 0.
                        byte.TryParse(split[0], out _fwVersionBytes[0]);
                        byte.TryParse(split[1], out _fwVersionBytes[1]);
                        byte.TryParse(split[2], out _fwVersionBytes[2]);
                    }
                }
            }
        }
        public uint FwVersionHex
        {
            // Packs the three bytes into the low 24 bits: version 1.2.3 becomes 0x010203.
            get { return (uint)FwVersionBytes[0] << 16 | (uint)FwVersionBytes[1] << 8 | FwVersionBytes[2]; }
            // The byte casts keep only 8 bits of each shifted value, so anything above bit 23 is
            // dropped.
            set { FwVersionBytes = new byte[] { (byte)(value >> 16), (byte)(value >> 8), (byte)(value) }; }
        }

        byte _powerOffFlag;
        [SerializationSequence(27, typeof(byte))]
        public byte PowerOffFlag { get { return _powerOffFlag; } set { _powerOffFlag = value; } }
        
        byte _eventLogOffset;
        [SerializationSequence(28, typeof(byte))]
        public byte EventLogOffset { get { return _eventLogOffset; } set { _eventLogOffset = value; } }
        
        byte _bumpLogOffset;
        [SerializationSequence(29, typeof(byte))]
        public byte BumpLogOffset { get { return _bumpLogOffset; } set { _bumpLogOffset = value; } }
        
        byte _calLogOffset;
        [SerializationSequence(30, typeof(byte))]
        public byte CalLogOffset { get { return _calLogOffset; } set { _calLogOffset = value; } }
        
        byte _dummyLog;
        [SerializationSequence(31, typeof(byte))]
        public byte DummyLog { get { return _dummyLog; } set { _dummyLog = value; } }
        
        uint _dataLogOffset;
        [SerializationSequence(32, typeof(uint))]
        public uint DataLogOffset { get { return _dataLogOffset; } set { _dataLogOffset = value; } }
        
        uint _dataLogOffsetOldest;
        [SerializationSequence(33, typeof(uint))]
        public uint DataLogOffsetOldest { get { return _dataLogOffsetOldest; } set { _dataLogOffsetOldest = value; } }
        
        uint _dataLogOffsetLast;
		[SerializationSequence(34, typeof(uint))]
		public uint DataLogOffsetLast { get { return _dataLogOffsetLast; } set { _dataLogOffsetLast = value; } }	
        
        uint _offTime;
        [SerializationSequence(35, typeof(uint))]
        public uint OffTime { get { return _offTime; } set { _offTime = value; } }

        uint _lastKnownTime;
        [SerializationSequence(36, typeof(uint))]
        public uint LastKnownTime { get { return _lastKnownTime; } set { _lastKnownTime = value; } }


        byte[] _future3;
        const int _future3Len = 12;
        [SerializationSequence(37, _future3Len, typeof(byte[]))]
        public byte[] _Future3
        {
            // Works like _Future1, but the required length is 12.
            get { return _future3 ?? new byte[_future3Len]; }
            set { if (value != null && value.Length == _future3Len) _future3 = value; }
        }

        uint _totalAlarmDuration;
        [SerializationSequence(38, typeof(uint))]
        public uint TotalAlarmDuration { get { return _totalAlarmDuration; } set { _totalAlarmDuration = value; } }
        
        uint _totalRunTime;
        [SerializationSequence(39, typeof(uint))]
        public uint TotalRunTime { get { return _totalRunTime; } set { _totalRunTime = value; } }
        
        uint _totalStorageTimeS;
        [SerializationSequence(40, typeof(uint))]
        public uint TotalStorageTimeS { get { return _totalStorageTimeS; } set { _totalStorageTimeS = value; } }

        uint _totalBacklightTime;
        [SerializationSequence(41, typeof(uint))]
        public uint TotalBacklightTime { get { return _totalBacklightTime; } set { _totalBacklightTime = value; } }

        uint _totalIrTime;
        [SerializationSequence(42, typeof(uint))]
        public uint TotalIrTime { get { return _totalIrTime; } set { _totalIrTime = value; } }

        uint _totalMaintLedTime;
        [SerializationSequence(43, typeof(uint))]
        public uint TotalMaintLedTime { get { return _totalMaintLedTime; } set { _totalMaintLedTime = value; } }

        uint _tempTimeLessThanNeg20;
        [SerializationSequence(44, typeof(uint))]
        public uint TempTimeLessThanNeg20 { get { return _tempTimeLessThanNeg20; } set { _tempTimeLessThanNeg20 = value; } }

        uint _tempTimeNeg20to0;
        [SerializationSequence(45, typeof(uint))]
        public uint TempTimeNeg20to0 { get { return _tempTimeNeg20to0; } set { _tempTimeNeg20to0 = value; } }

        uint _tempTime0to40;
        [SerializationSequence(46, typeof(uint))]
        public uint TempTime0to40 { get { return _tempTime0to40; } set { _tempTime0to40 = value; } }

        uint _tempTime40Plus;
        [SerializationSequence(47, typeof(uint))]
        public uint TempTime40Plus { get { return _tempTime40Plus; } set { _tempTime40Plus = value; } }

        ushort _numPowerOns;
        [SerializationSequence(48, typeof(ushort))]
        public ushort NumPowerOns { get { return _numPowerOns; } set { _numPowerOns = value; } }
        
        ushort _numUnexpectedPowerCycles;
        [SerializationSequence(49, typeof(ushort))]
        public ushort NumUnexpectedPowerCycles { get { return _numUnexpectedPowerCycles; } set { _numUnexpectedPowerCycles = value; } }
        
        ushort _numBumps;
        [SerializationSequence(50, typeof(ushort))]
        public ushort NumBumps { get { return _numBumps; } set { _numBumps = value; } }
        
        ushort _numEvents;
        [SerializationSequence(51, typeof(ushort))]
        public ushort NumEvents { get { return _numEvents; } set { _numEvents = value; } }
        
        ushort _numCalibrations;
        [SerializationSequence(52, typeof(ushort))]
        public ushort NumCalibrations { get { return _numCalibrations; } set { _numCalibrations = value; } }
        
        byte _minTempC;
		[SerializationSequence(53, typeof(byte))]
		public byte TempMinC { get { return _minTempC; } set { _minTempC = value; } }
        
        byte _maxTempC;
		[SerializationSequence(54, typeof(byte))]
		public byte TempMaxC{ get { return _maxTempC; } set { _maxTempC = value; } }        

        
        uint _crc;
        /// <summary>
        /// Crc is the last entry in the sequence, at index 55. It is not written out by ToString or
        /// Header.
        /// </summary>
        [SerializationSequence(55, typeof(uint))]
        public uint Crc { get { return _crc; } set { _crc = value; } }


        /// <summary>
        /// Builds one CSV row in the same column order that Header gives. Spacer, DummyLog, Crc and
        /// the three _Future arrays are left out, for 48 columns in all.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            // Flag enums format as "A, B". The commas are replaced with '|' so the flag names stay
            // in one column, and the user message lines get the same treatment.
            sb.AppendFormat("{0},", UnitOptions.ToString().Replace(',', '|'));
            // The two message lines are written with their '\0' padding, unlike the UserMsg
            // property, which strips it.
            sb.AppendFormat("{0},{1},{2},{3},{4},{5},{6},", UserMsgTop.Replace(',', '|'), UserMsgBot.Replace(',', '|'), ConfBeepIntervalS, ConfFlashIntervalS, Language, LelByVolAt500Lel, activityLedPeriod);

            // Serial is written with its '\0' padding. KillDate uses DateTime's default formatting
            // for the current culture.
            sb.AppendFormat("{0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10},{11},", Serial, KillDate, LifeRemainS, BatRemainS, DepassivationPeriodS, DepassivationDurationMs, MipexErrRateLowPRetry, MipexErrRateHighPRetry, MipexErrRateConsecutiveRate, MipexErrRateLowPRateMax, MipexErrRateHighPRateMax, MipexErrRateConsecutiveRateMax);
            // Only the first debug level is written, which matches the single DebugLevel column in
            // Header.
            sb.AppendFormat("{0},", DebugLevel[0]);
            sb.AppendFormat("{0},{1},", FwVersion, PowerOffFlag);
            sb.AppendFormat("{0},{1},{2},{3},{4},{5},", EventLogOffset, BumpLogOffset, CalLogOffset, DataLogOffset, DataLogOffsetOldest, DataLogOffsetLast);
            sb.AppendFormat("{0},{1},", OffTime, LastKnownTime); 
            sb.AppendFormat("{0},{1},{2},{3},{4},{5},", TotalAlarmDuration, TotalRunTime, TotalStorageTimeS, TotalBacklightTime, TotalIrTime, TotalMaintLedTime);  
            sb.AppendFormat("{0},{1},{2},{3},", TempTimeLessThanNeg20, TempTimeNeg20to0, TempTime0to40, TempTime40Plus);     
            // The last group has no trailing comma, so the row ends at the same place as the
            // header line.
            sb.AppendFormat("{0},{1},{2},{3},{4},{5},{6}", NumPowerOns, NumUnexpectedPowerCycles, NumBumps, NumEvents, NumCalibrations, TempMinC, TempMaxC);    
       
            return sb.ToString();
        }

        /// <summary>
        /// The column names line up with ToString, 48 in all. Some names differ from the property
        /// names, such as SerialAscii and FwVersionStr, and the temperature columns use range
        /// labels. Renaming a column here does not change the data that ToString writes.
        /// </summary>
        public override string Header()
        {
            var sb = new StringBuilder();

			//remember this must match the order of config and log
            sb.Append("UnitOptions,");

            sb.Append("UserMsgTop,UserMsgBot,ConfBeepIntervalS,ConfFlashIntervalS,Language,LelByVolAt500Lel,ActivityLedPeriod,"); //remember  _future1 is skipped

			sb.Append("SerialAscii,KillDate,LifeRemainS,BatRemainS,DepassivationPeriodS,DepassivationDurationMs,MipexErrRateLowPRetry, MipexErrRateHighPRetry, MipexErrRateConsecutiveRate, MipexErrRateLowPRateMax, MipexErrRateHighPRateMax, MipexErrRateConsecutiveRateMax,"); //remember _future2 is skipped

			sb.Append("DebugLevel,");

            sb.Append("FwVersionStr,PowerOffFlag,"); //remember  _future3 is skipped
            sb.Append("EventLogOffset,BumpLogOffset,CalLogOffset,DataLogOffset,DataLogOffsetOldest,DataLogOffsetLast,");
            sb.Append("OffTime,LastKnownTime,");
			sb.Append("TotalAlarmDuration,TotalRunTime,TotalStorageTimeS,TotalBacklightTimeS,TotalIrTime,TotalMaintLedTime,");
			sb.Append("Temp<-20,Temp-20_0,Temp0_40,Temp>40,");
			sb.Append("NumPowerOns,NumUnexpectedPowerCycles,");
			// The header line also ends without a trailing comma, which keeps the column count
			// equal to the data row.
			sb.Append("NumBumps,NumEvents,NumCalibrations,TempMinC,TempMaxC");	    
            
            return sb.ToString();            
        }
    }
}
