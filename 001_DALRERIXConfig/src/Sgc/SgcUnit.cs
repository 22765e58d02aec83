/*
 * Holds the unit-level configuration record (options, user message, serial, battery limits,
 * firmware version, life and event counters), each raw field tagged with a sequence position and a
 * wire type for the serialization library. Friendlier forms, such as flag enums, the firmware
 * version as a number or text, and life remaining as a date or as months and days, are computed
 * from the raw fields on each access rather than stored. FactoryDefaults first parses a
 * zero-filled buffer of FullLen bytes and then assigns the fields that need nonzero values.
 * ToString and Header output only the UnitOptions column.
 */
using System;
using System.Linq;
using System.Text;
using DALRERIX.Config.Interfaces;
using SerializationSequencer;
using SerializationSequencer.Attributes;

namespace DALRERIX.Config.Sgc
{
    /// <summary>
    /// Unit struct mgmt class, containing all the non-polymorphic members
    /// </summary>
    public class SgcUnit : ConfigBase, IUnit
    {
        #region Private data structures
        /// <summary>
        /// Combinations are stored in the single byte UnitOptionsRaw.
        /// </summary>
        [Flags]
        public enum UnitOptionsFlags
        {
            ShowSensorReadings = 0x01,
            HideBumpFlash = 0x02,
            HideClock = 0x04
        }

        /// <summary>
        /// Stored in the single byte HibernateRaw; a raw value that is none of these three still
        /// casts, but prints as a number.
        /// </summary>
        public enum HibernateOption
        {
            HibernateEnabled = 0x80,
            HibernateButton = 0xc0,
            HibernateDisabled = 0xff
        }
        #endregion

        #region Constructor
        public SgcUnit()
            : base(0, 8, 27)
        {
            FactoryDefaults();
        }
        #endregion

        #region IStruct members
        public override uint FullLen
        {
            get { return 64; }
        }

        /// <summary>Called to setup struct elemnts with factory default values</summary>
        public sealed override void FactoryDefaults()
        {
            // Fields not assigned below, such as CalAttempt and SpanAttempt, take whatever parsing
            // the all-zero buffer gives them.
            Parse(new byte[FullLen], 0, 0); //non-sensible defaults safe to 0
            Serial = "SH10000000";
            UnitOptions = UnitOptionsFlags.ShowSensorReadings;
            UserMsg = "\0\0\0\0\0\0";
            SelfTestIntervalHours = 0x14; //hard coded to 0x14 on CU
            Dummy1 = new byte[7]; //unused padding
            Hibernate = HibernateOption.HibernateDisabled;
            BatLimitAdc = 589;
            int newVal = 0x0288; //no real use, no unit response to these
            OLD_unused2 = (ushort)newVal;
            OLD_unused1 = (ushort)newVal;  //Reserved value 
            BatLimitCriticalAdc = 541;
            HwVersion = 0x01; //gc2 2c5b = 1
            FwVersionNum = 4.9;
            // 63,072,000 seconds, which LifeRemainMonths and LifeRemainDays report as 24 months
            // and 0 days.
            LifeRemainingSec = 60 * 60 * 24 * 365 * 2; //2yrs
            AlarmTimeSec = 0;
            LastTestTimeSec = 60 * 60 * 24 * 365 * 2; //2yrs
            AlarmCount = 0;
            TestCount = 0;
            NextEventLog = 0; //not used on CU
            Dummy2 = new byte[11]; //unused padding
        }
        #endregion IStruct members

        #region ToString() and Header()
        public override string ToString()
        {
            var sb = new StringBuilder();
            // Enum flag names are joined with ", ", so the commas are replaced to keep one CSV
            // column: "ShowSensorReadings, HideClock" becomes "ShowSensorReadings| HideClock".
            sb.AppendFormat("{0},", UnitOptions.ToString().Replace(',', '|'));
            return sb.ToString();
        }

        public override string Header()
        {
            var sb = new StringBuilder();
            sb.Append("UnitOptions,");
            return sb.ToString();
        }
        #endregion ToString() and Header()

        #region Properties bits that are serialized

        /// <summary>flags byte, see Temp struct</summary>
        [SerializationSequence(0, typeof(byte))]
        public byte UnitOptionsRaw
        {
            get;
            set;
        }

        public UnitOptionsFlags UnitOptions
        {
            get { return (UnitOptionsFlags)UnitOptionsRaw; }
            set { UnitOptionsRaw = (byte)value; }
        }

        /// <summary>
        /// Always exactly 6 characters. Null becomes six NUL characters, "ABCDEFGH" is cut to
        /// "ABCDEF", and "HI" is padded with four NULs.
        /// </summary>
        [SerializationSequence(1, 6, typeof(string))]
        public string UserMsg
        {
            get { return _userMsg ?? string.Empty.PadRight(6, '\0'); }
            set
            {
                _userMsg = value == null
                    ? string.Empty.PadRight(6, '\0')
                    : value.Length > 6
                        ? value.Substring(0, 6)
                        : value.PadRight(6, '\0');
            }
        }
        string _userMsg;

        [SerializationSequence(2, typeof(byte))]
        public byte SelfTestIntervalHours
        {
            get;
            set;
        }

        [SerializationSequence(3, 7, typeof(byte[]))]
        public byte[] Dummy1
        {
            get { return _dummy1; }
            set
            {
                if (value != null && value.Length == 7)
                {
                    _dummy1 = value;
                }
            }
        }
        byte[] _dummy1;

        [SerializationSequence(4, typeof(byte))]
        public byte HibernateRaw
        {
            get;
            set;
        }

        public HibernateOption Hibernate
        {
            get { return (HibernateOption)HibernateRaw; }
            set { HibernateRaw = (byte)value; }
        }

        /// <summary>
        /// Accepts only strings of exactly 10 characters; anything else is silently ignored and the
        /// previous serial is kept.
        /// </summary>
        [SerializationSequence(5, 10, typeof(string))]
        public string Serial
        {
            get { return _serial; }
            set
            {
                if (!string.IsNullOrEmpty(value) && value.Length == 10)
                {
                    _serial = value;
                }
            }
        }
        string _serial;

        [SerializationSequence(6, typeof(ushort))]
        public ushort BatLimitAdc
        {
            get;
            set;
        }

        [SerializationSequence(7, typeof(ushort))]
        public ushort OLD_unused1
        {
            get;
            set;
        }

        [SerializationSequence(8, typeof(ushort))]
        public ushort OLD_unused2
        {
            get;
            set;
        }

        [SerializationSequence(9, typeof(ushort))]
        public ushort BatLimitCriticalAdc
        {
            get;
            set;
        }

        [SerializationSequence(10, typeof(byte))]
        public byte HwVersion
        {
            get;
            set;
        }

        [SerializationSequence(11, typeof(byte))]
        public byte FwVersionRaw
        {
            get;
            set;
        }

        /// <summary>
        /// Stored in tenths. The setter adds 0.05 so binary rounding does not drop a tenth: 4.9
        /// gives 4.95*10 = 49.5, which truncates to raw 49.
        /// </summary>
        public double FwVersionNum
        {
            get { return FwVersionRaw / 10.0d; }
            set { FwVersionRaw = (byte)((value + 0.05) * 10.0d); }
        }

        public string FwVersion
        {
            // Raw 49 formats as "4.9" and raw 123 as "12.3".
            get { return string.Format("{0:D1}.{1:D1}", FwVersionRaw / 10, FwVersionRaw % 10); }
            set
            {
                double tmp;
                // Text that does not parse as a double leaves the version unchanged.
                if (!string.IsNullOrEmpty(value) && double.TryParse(value, out tmp))
                    FwVersionNum = tmp;
            }
        }

        [SerializationSequence(12, typeof(UInt32))]
        public uint LifeRemainingSec
        {
            get;
            set;
        }

        /// <summary>
        /// Counted forward from the current clock; the setter truncates the seconds between now and
        /// the date to a whole number.
        /// </summary>
        public DateTime LifeRmainingExpiryDate
        {
            get { return DateTime.Now.AddSeconds(LifeRemainingSec); }
            set { LifeRemainingSec = (uint)value.Subtract(DateTime.Now).TotalSeconds; }
        }

        public byte LifeRemainMonths
        {
            // Adding one day less a second rounds any partial day up. The default 63,072,000 gives
            // 63,158,399 / 2,628,000 = 24 months.
            get { return (byte)((LifeRemainingSec + NumSecPerDay - 1) / NumSecPerMonth); }
        }

        public byte LifeRemainDays
        {
            // The remainder after whole months, in days rounded up: for the default, 63,158,399
            // mod 2,628,000 = 86,399, which gives 0 days, and a remaining life of 1 second gives 1
            // day.
            get { return (byte)(((LifeRemainingSec + NumSecPerDay - 1) % NumSecPerMonth) / NumSecPerDay); }
        }

        public void LifeRemainSetMonthDays(uint months, uint days)
        {
            // Inverse of the two properties above using the same constants: 24 months and 0 days
            // give 63,072,000 seconds.
            LifeRemainingSec = months * NumSecPerMonth + days * NumSecPerDay;
        }

        [SerializationSequence(13, typeof(UInt32))]
        public uint AlarmTimeSec
        {
            get;
            set;
        }

        [SerializationSequence(14, typeof(UInt32))]
        public uint LastTestTimeSec
        {
            get;
            set;
        }

        public DateTime LastTestTimeDate
        {
            // Read-only and counted back from the current clock.
            get { return DateTime.Now.AddSeconds(-LastTestTimeSec); }
        }

        [SerializationSequence(15, typeof(ushort))]
        public ushort AlarmCount
        {
            get;
            set;
        }

        [SerializationSequence(16, typeof(ushort))]
        public ushort TestCount
        {
            get;
            set;
        }

        [SerializationSequence(17, typeof(byte))]
        public byte NextEventLog
        {
            get;
            set;
        }

        [SerializationSequence(18, typeof(byte))]
        public byte _CalAttemptRaw
        {
            get;
            set;
        }

        public GasCalAttempt CalAttempt
        {
            get { return (GasCalAttempt)_CalAttemptRaw; }
            set { _CalAttemptRaw = (byte)value; }
        }

        [SerializationSequence(19, typeof(ushort))]
        public ushort SpanAttempt
        {
            get;
            set;
        }

        [SerializationSequence(20, 6, typeof(byte[]))]
        public byte[] Dummy2
        {
            get { return _dummy2; }
            set
            {
                if (value != null && value.Length == 6)
                {
                    _dummy2 = value;
                }
            }
        }
        byte[] _dummy2;

        [SerializationSequence(21, typeof(ushort))]
        public ushort Crc
        {
            get;
            set;
        }
        #endregion

        public const uint NumSecPerDay = (60 * 60 * 24);
        /// <summary>
        /// A month is a twelfth of a 365-day year: 86,400 * 365 / 12 = 2,628,000 seconds, which
        /// divides exactly.
        /// </summary>
        public const uint NumSecPerMonth = (NumSecPerDay * 365 / 12);
    }
}
