/*
 * Holds one pump unit's configuration record as a fixed sequence of fields, and can print it as a
 * CSV row. Each field is tagged with a SerializationSequence attribute that gives its order (0 to
 * 41), its type and, for strings and arrays, its length. Untagged properties such as UnitOptions,
 * Language, LelByVolAt500Lel, KillDate and FwVersion are typed views over the tagged raw fields.
 * The constructor calls FactoryDefaults, which clears the record through Parse and then fills in
 * default values. ToString and Header build a data row and a header row whose 42 columns must stay
 * in the same order.
 */
using System;
using System.Linq;
using System.Text;

namespace DALRERIX.Config.MgcPump
{
    /// <summary>
    /// Combines the base class's Parse and FullLen with the sequenced properties below; the
    /// attribute sequence numbers, not the order of declaration, set each field's place.
    /// </summary>
    public class MgcPumpUnit : Interfaces.UnitBaseMgc, Interfaces.IUnit, Interfaces.IConfig
    {

        //Helper Enumerations
        public enum DebugLevels : byte
        {
            /// <summary>
            /// Byte-backed values run from 0 for Trace up to 5 for Off, in the order they are
            /// declared.
            /// </summary>
            Trace,
            Debug,
            Info,
            Warn,
            Error,
            Off
        }



        public enum DebugType : byte
        {
            /// <summary>
            /// Misc is 0, so the DebugLevel attribute length (int)DebugType.Misc + 1 comes to 1;
            /// the DebugLevel getter, its setter and DebugLevelSize also fix 1, so all of these
            /// change together.
            /// </summary>
            Misc
        };



        public enum Languages : byte
        {
            /// <summary>
            /// Stored through LanguageRaw; a raw byte above 5 still casts to Languages without
            /// error, as an undefined value.
            /// </summary>
            English,
            German,
            French,
            Spanish,
            Italian,
            Portuguese
        }

        /// <summary>
        /// Passes three fixed constants to the base and then loads the defaults, so a new instance
        /// never starts with unset arrays or strings.
        /// </summary>
        public MgcPumpUnit() : base(262152u, 96u, 96u)
        {
            // FactoryDefaults is sealed, so this virtual call from the constructor cannot reach an
            // override in a derived class.
            FactoryDefaults();
        }

        //Sets the defaults
        public sealed override void FactoryDefaults()
        {
            //clear all
            Parse(new byte[(int)this.FullLen], 0, 0);
            // Each assignment below runs after the clearing Parse, so any field not set here keeps
            // its cleared value, and UnitOptions ends with HasCh4Segment as its only flag.
            UnitOptions = UnitOptionsFlags.HasCh4Segment;

            // The setter pads to 23 characters with NULs, so the 10-character top text is stored
            // with 13 trailing NULs and the 11-character bottom text with 12.
            UserMsgTop = "  DETECTOR";
            UserMsgBot = "INSTRUMENTS";

            // Read back through LelByVolAt500Lel, raw 25 becomes 25 / 10 = 2.5.
            LelByVolAt500LelRaw = 25;

            // Already exactly 10 characters, so the Serial setter adds no padding.
            Serial = "P4SE000000";

            // Exactly 40 entries, the only length the BatCapacity setter accepts; ToString prints
            // them as four groups of ten, which Header labels Bat20, Bat0, Bat-10 and Bat-20.
            BatCapacity = new byte[] { 0x0A, 0x24, 0x43, 0xAA, 0xDB, 0xE4, 0xEB, 0xEC, 0xEF, 0xF1 ,0x00 ,0x10 ,0x28 ,0x6E ,0x9E ,0xC1 ,0xDF ,0xE5 ,0xE9 ,0xEB, 0x00 ,0x00 ,0x0D ,0x3F ,0x62 ,0x85 ,0xB7 ,0xCB ,0xD8 ,0xDE, 0x00 ,0x00 ,0x00 ,0x06 ,0x17 ,0x2D ,0x69 ,0x85 ,0x9D ,0xAB  };

            // Exactly 25 signed entries, the only length the setter accepts; printed as five
            // groups of five under Pump60, Pump20, Pump0, Pump-20 and Pump-30.
            PumpDutyOffset = new sbyte[] { -2, 0, 2, 4, 7, -1, 0, 2, 4, 6, 1, 3, 5, 7, 10, 13, 15,  17, 20, 23, 27, 30, 34, 38, 41 };
            PumpDutyCal = 32;  //about halfway
            PumpBlockPressureAdc = 500; //adc counts, default value
        }


        /// <summary>
        /// Builds one comma-separated row in Header's column order. Commas inside text are turned
        /// into '|' so they cannot split a column; for example, two flags that the enum prints as
        /// "A, B" come out as "A| B". Array groups use spaces inside a single column.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            //UnitOptions
            sb.AppendFormat("{0},", UnitOptions.ToString().Replace(',', '|'));

            //Messaging
            sb.AppendFormat("{0},{1},{2},{3},{4},{5},{6},",
                                                UserMsgTop.Replace(',', '|'), UserMsgBot.Replace(',', '|'),
                                                ConfBeepIntervalS, ConfFlashIntervalS, Language, LelByVolAt500Lel, activityLedPeriod);
            

            //Serial
            sb.AppendFormat("{0},{1},{2},", Serial, Spacer, KillDate);

            //Calibration and Battery Values 
            sb.AppendFormat("{0} {1} {2} {3} {4} {5} {6} {7} {8} {9},",
                                                 BatCapacity[0], BatCapacity[1], BatCapacity[2], BatCapacity[3], BatCapacity[4], BatCapacity[5], BatCapacity[6], BatCapacity[7], BatCapacity[8], BatCapacity[9]);
            sb.AppendFormat("{0} {1} {2} {3} {4} {5} {6} {7} {8} {9},",
                                                 BatCapacity[10], BatCapacity[11], BatCapacity[12], BatCapacity[13], BatCapacity[14], BatCapacity[15], BatCapacity[16], BatCapacity[17], BatCapacity[18], BatCapacity[19]);
            sb.AppendFormat("{0} {1} {2} {3} {4} {5} {6} {7} {8} {9},",
                                                 BatCapacity[20], BatCapacity[21], BatCapacity[22], BatCapacity[23], BatCapacity[24], BatCapacity[25], BatCapacity[26], BatCapacity[27], BatCapacity[28], BatCapacity[29]);
            sb.AppendFormat("{0} {1} {2} {3} {4} {5} {6} {7} {8} {9},",
                                                 BatCapacity[30], BatCapacity[31], BatCapacity[32], BatCapacity[33], BatCapacity[34], BatCapacity[35], BatCapacity[36], BatCapacity[37], BatCapacity[38], BatCapacity[39]);

            // The index spacing only lines the rows up; each row takes five consecutive offsets,
            // covering 0 to 24.
            sb.AppendFormat("{0} {1} {2} {3} {4},", PumpDutyOffset[ 0], PumpDutyOffset[ 1], PumpDutyOffset[ 2], PumpDutyOffset[ 3], PumpDutyOffset[ 4]);
            sb.AppendFormat("{0} {1} {2} {3} {4},", PumpDutyOffset[ 5], PumpDutyOffset[ 6], PumpDutyOffset[ 7], PumpDutyOffset[ 8], PumpDutyOffset[ 9]);
            sb.AppendFormat("{0} {1} {2} {3} {4},", PumpDutyOffset[10], PumpDutyOffset[11], PumpDutyOffset[12], PumpDutyOffset[13], PumpDutyOffset[14]);
            sb.AppendFormat("{0} {1} {2} {3} {4},", PumpDutyOffset[15], PumpDutyOffset[16], PumpDutyOffset[17], PumpDutyOffset[18], PumpDutyOffset[19]);
            sb.AppendFormat("{0} {1} {2} {3} {4},", PumpDutyOffset[20], PumpDutyOffset[21], PumpDutyOffset[22], PumpDutyOffset[23], PumpDutyOffset[24]);

            // PumpDutyCal is a byte (0 to 255) and PumpBlockPressureAdc a UInt16 (0 to 65535).
            sb.AppendFormat("{0},{1},", PumpDutyCal, PumpBlockPressureAdc);


            //Debugging
            sb.AppendFormat("{0},", DebugLevel[0]);
                                     
            //SW Version and Power Cycle Flag
            sb.AppendFormat("{0},{1},", FwVersion, PowerOffFlag);
            
            //Log Parameters
            sb.AppendFormat("{0},{1},{2},{3},{4},{5},{6},", EventLogOffset, BumpLogOffset, CalLogOffset, DummyLog, DataLogOffset, DataLogOffsetOldest, DataLogOffsetLast);

            //Statistics
            sb.AppendFormat("{0},{1},{2},{3},{4},{5},", TotalAlarmDuration, TotalRunTime, TotalPumpRunTimeS, NumPowerOns, NumBatteryShutdowns, NumUnexpectedPowerCycles);
            // The last group has no trailing comma, so the row ends on NumIrConnections without an
            // empty extra column, as Header does.
            sb.AppendFormat("{0},{1},{2},{3}", NumBumps, NumEvents, NumCalibrations, NumIrConnections);
            return sb.ToString();
        }


        /// <summary>
        /// Gives the same 42 columns in the same order as ToString: 1 + 7 + 3 + 4 + 5 + 2 + 1 + 2 +
        /// 7 + 6 + 4. Adding or moving a column means editing both methods.
        /// </summary>
        public override string Header()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("UnitOptions,");
            sb.Append("UserMsgTop,UserMsgBot,ConfBeepIntervalS,ConfFlashIntervalS,Language,LelByVolAt500Lel,ActivityLedPeriod,");
            sb.Append("SerialAscii,Spacer,KillDate,");
            sb.Append("Bat20,Bat0,Bat-10,Bat-20,");
            sb.Append("Pump60,Pump20,Pump0,Pump-20,Pump-30,");
            sb.Append("PumpDutyCal,PumpBlockPressureAdc,");
            sb.Append("DebugLevel,");
            sb.Append("FwVersionStr,PowerOffFlag,");
            sb.Append("EventLogOffset,BumpLogOffset,CalLogOffset,DummyLog,DataLogOffset,DataLogOffsetOldest,DataLogOffsetLast,");
            sb.Append("TotalAlarmDuration,TotalRunTime,TotalPumpRunTime,NumPowerOns,NumBatteryShutdowns,NumUnexpectedShutdowns,");
            sb.Append("NumBumps,NumEvents,NumCalibrations,NumIrConnections");
            return sb.ToString();
        }

        #region Start of Memory Map

        // ----------- unit options --------- //

        /// <summary>
        /// Unit configuration options
        /// </summary>
        [SerializationSequencer.Attributes.SerializationSequence(0, typeof(UInt16))]
        public UInt16 _UnitOptionsRaw
        {
            // This raw UInt16 is the field sequenced at 0; UnitOptions has no attribute and only
            // reinterprets these bits.
            get { return this._unitOptionsRaw; }
            set { this._unitOptionsRaw = value; }
        }
        public UnitOptionsFlags UnitOptions
        {
            // The casts do not validate, so bits with no named flag survive a round trip
            // unchanged.
            get { return (UnitOptionsFlags)_UnitOptionsRaw; }
            set { _UnitOptionsRaw = (UInt16)value; }
        }

        /// <summary>Message to be shown in the 1st row of the OLED upon every power-on </summary>
        [SerializationSequencer.Attributes.SerializationSequence(1, 23, typeof(string))]
        public string UserMsgTop
        {
            // Until a value is set, the getter returns 23 NULs. PadRight only lengthens, so a
            // value longer than 23 characters is kept here unchanged.
            get { return _usermsgTop ?? String.Empty.PadRight(23,'\0'); }
            set { _usermsgTop = (value == null) ? String.Empty.PadRight(23, '\0') : value.PadRight(23, '\0'); }
        }
        /// <summary>
        /// A separate single byte sequenced straight after the 23-character top message; it has no
        /// typed view and ToString does not print it.
        /// </summary>
        [SerializationSequencer.Attributes.SerializationSequence(2, typeof(byte))]
        public byte _userMsgTopNull { get; set; }

        /// <summary>Message to be shown in the 2nd row of the OLED upon every power-on </summary>
        [SerializationSequencer.Attributes.SerializationSequence(3, 23, typeof(string))]
        public string UserMsgBot
        {
            get { return _usermsgBot ?? String.Empty.PadRight(23, '\0'); }
            set { _usermsgBot = (value == null) ? String.Empty.PadRight(23, '\0') : value.PadRight(23, '\0'); }
        }
        [SerializationSequencer.Attributes.SerializationSequence(4, typeof(byte))]
        public byte _userMsgBotNull { get; set; }

        /// <summary>
        /// Presents both rows as one two-line string built from the padded top and bottom messages.
        /// </summary>
        public string UserMsg
        {
            //trim NULL (0x00) chars and format as two lines 
            get { return UserMsgTop.Replace("\0", "") + System.Environment.NewLine + UserMsgBot.Replace("\0", ""); }
            // Removes every CR and splits on LF, so "A\r\nB" sets top "A" and bottom "B". Lines
            // after the second are dropped, a single line leaves the bottom empty (23 NULs), and a
            // null value throws at Replace.
            set
            {
                string[] split = value.Replace("\r", "").Split('\n');
                UserMsgTop = split[0];
                UserMsgBot = split.Length > 1 ? split[1] : "";
            }
        }



        //Periodic Beeping
        [SerializationSequencer.Attributes.SerializationSequence(5, typeof(UInt16))]
        public UInt16 ConfBeepIntervalS { get; set; }
        //Periodic Flashing
        [SerializationSequencer.Attributes.SerializationSequence(6, typeof(UInt16))]
        public UInt16 ConfFlashIntervalS { get; set; }


        //Display Language Preferences
        [SerializationSequencer.Attributes.SerializationSequence(7, typeof(byte))]
        public byte LanguageRaw { get; set; }
        /// <summary>
        /// A plain cast in both directions, with no range check on the stored byte.
        /// </summary>
        public Languages Language { get { return (Languages)LanguageRaw; } set { LanguageRaw = (byte)value; } }

        //LEL by volume at 50.0 % LEL
        [SerializationSequencer.Attributes.SerializationSequence(8, typeof(byte))]
        public byte LelByVolAt500LelRaw { get; set; }
        /// <summary>
        /// Scales by 10 and adds 0.5 before the byte cast truncates, so 2.46 gives 24.6 + 0.5 =
        /// 25.1, stored as 25. A value such as 25.6 scales to 256.5, and the decimal-to-byte
        /// conversion throws OverflowException.
        /// </summary>
        public decimal LelByVolAt500Lel { get { return (decimal)LelByVolAt500LelRaw / 10; } set { LelByVolAt500LelRaw = (byte)((value * 10) + 0.5M); } }

        //Activity LED period
        [SerializationSequencer.Attributes.SerializationSequence(9, typeof(byte))]
        public byte activityLedPeriod { get; set; }


        // ------ 39 bytes for future use ------ //

        /// <summary>Future 1 </summary>
        [SerializationSequencer.Attributes.SerializationSequence(10, 39, typeof(byte[]))]
        public byte[] _Future1 { get { return _future1 ?? new byte[39]; } set { if (value != null && value.Length == 39) _future1 = value; } }




        // ----------- 10 byte serial number --------- //

        /// <summary>
        /// 10 Byte Serial Number
        /// </summary>
        [SerializationSequencer.Attributes.SerializationSequence(11, 10, typeof(string))]
        public string Serial
        {
            // _serialNumber starts as an empty string, so this getter never meets null and always
            // returns at least 10 characters.
            get { return _serialNumber.PadRight(10, '\0'); }
            set { _serialNumber = (value == null) ? String.Empty.PadRight(10, '\0') : value.PadRight(10, '\0'); }
        }

        /// <summary>
        /// A two-byte field between the serial and the kill date; ToString prints it but no default
        /// is set for it.
        /// </summary>
        [SerializationSequencer.Attributes.SerializationSequence(12, typeof(UInt16))]
        public UInt16 Spacer { get; set; }
                        

        /// <summary>The kill date in unix time</summary>
        [SerializationSequencer.Attributes.SerializationSequence(13, typeof(UInt32))]
        public UInt32 KillDateSecs { get; set; }
        /// <summary>The kill date as a date</summary>
        public DateTime KillDate
        {
            // Only KillDateSecs is sequenced; KillDate converts through Utils.UnixTime on every
            // read and write.
            get { return Utils.UnixTime.ToDateTime(KillDateSecs); }
            set { KillDateSecs = Utils.UnixTime.FromDateTime(value); }
        }



        // ----------- calibration values --------- //

        [SerializationSequencer.Attributes.SerializationSequence(14, 40, typeof(byte[]))]
        public byte[] BatCapacity {  get { return _batCapacity ?? new byte[40]; } set { if (value != null && value.Length == 40) _batCapacity = value;} }
        
        /// <summary>
        /// Signed bytes, range -128 to 127. As with the other arrays, a wrong length is ignored,
        /// and element writes made while unset are lost.
        /// </summary>
        [SerializationSequencer.Attributes.SerializationSequence(15, 25, typeof(sbyte[]))]
        public sbyte[] PumpDutyOffset { get { return _pumpDutyOffset ?? new sbyte[25]; } set { if (value != null && value.Length == 25) _pumpDutyOffset = value; } }

        /// <summary>
        /// PumpDutyCal and PumpBlockPressureAdc follow the two calibration arrays directly in
        /// sequence.
        /// </summary>
        [SerializationSequencer.Attributes.SerializationSequence(16, typeof(byte))]
        public byte PumpDutyCal { get; set; }


        [SerializationSequencer.Attributes.SerializationSequence(17, typeof(UInt16))]
        public UInt16 PumpBlockPressureAdc { get; set; }


        /// <summary>Future 2 </summary>
        [SerializationSequencer.Attributes.SerializationSequence(18, 11, typeof(byte[]))]
        public byte[] _Future2 { get { return _future2 ?? new byte[11]; } set { if (value != null && value.Length == 11) _future2 = value; } }



        // ------------- Debugging ------------ //

        [SerializationSequencer.Attributes.SerializationSequence(19, (int)DebugType.Misc +1, typeof(byte[]))]
        public byte[] DebugLevel { get { return _debugLevel ?? new byte[1]; } set {  if (value != null && value.Length == 1) _debugLevel = value; } }




        // ------------- version 3 bytes ------------ //

        [SerializationSequencer.Attributes.SerializationSequence(20, 3, typeof(byte[]))]
        public byte[] FwVersionBytes { get { return _fwVersion ?? new byte[3]; } set { if (value != null && value.Length == 3) _fwVersion = value; } }

        /// <summary>
        /// Format the FW Bytes in a typical [x].[y].[z] version
        /// </summary>
        public string FwVersion
        {
            // Bytes {1, 2, 3} read as "1.2.3".
            get { return String.Format("{0}.{1}.{2}", FwVersionBytes[0], FwVersionBytes[1], FwVersionBytes[2]); }
            set
            {
                // Null, empty or anything not split into exactly three dot-separated parts leaves
                // the current bytes as they are.
                if (!string.IsNullOrEmpty(value))
                {
                    string[] bytes = value.Split('.');
                    if (bytes.Length == 3)
                    {
                        // A new array is in place before parsing, so no earlier byte survives. A
                        // part that fails TryParse becomes 0: "1.x.300" gives {1, 0, 0}, because
                        // 300 is out of byte range.
                        this._fwVersion = new byte[3];
                        Byte.TryParse(bytes[0], out this._fwVersion[0]);
                        Byte.TryParse(bytes[1], out this._fwVersion[1]);
                        Byte.TryParse(bytes[2], out this._fwVersion[2]);
                    }
                }
            }
        }

        /// <summary>
        ///     Firmware version packed as 0x00XXYYZZ
        /// </summary>
        public UInt32 FwVersionHex { get { return (UInt32)((FwVersionBytes[0] << 16) + (FwVersionBytes[1] << 8) + (FwVersionBytes[2] )); } set { FwVersionBytes = new byte[3] { (byte)(value >> 16), (byte)(value >> 8), (byte)(value) }; } }


        /// <summary> This is a flag that is an Active High.. maybe over complicated..  When Unit is powered on, application firmware turns off the OffIn_O line, which holds power on.
        ///           When the Device is shut-down, the state of the PowerCycleFlag is checked.  If clear, the system enters shutdown, as usual.
        ///           However, if the state is set , then the system then checks if a new config needs to be booted.  If so, the system is powered back on
        ///           and boot performs the update.  The system MUST always be powered off through application firmware.
        /// </summary>
        [SerializationSequencer.Attributes.SerializationSequence(21, typeof(byte))]
        public byte PowerOffFlag { get; set; }

        /// <summary>
        /// The three log offsets and DummyLog are single bytes (0 to 255), while the three data-log
        /// offsets that follow are UInt32; ToString prints all seven in this order.
        /// </summary>
        [SerializationSequencer.Attributes.SerializationSequence(22, typeof(byte))]
        public byte EventLogOffset { get; set; }
        [SerializationSequencer.Attributes.SerializationSequence(23, typeof(byte))]
        public byte BumpLogOffset { get; set; }
        [SerializationSequencer.Attributes.SerializationSequence(24, typeof(byte))]
        public byte CalLogOffset { get; set; }
        [SerializationSequencer.Attributes.SerializationSequence(25, typeof(byte))]
        public byte DummyLog { get; set; }
        [SerializationSequencer.Attributes.SerializationSequence(26, typeof(UInt32))]
        public UInt32 DataLogOffset { get; set; }
        [SerializationSequencer.Attributes.SerializationSequence(27, typeof(UInt32))]
        public UInt32 DataLogOffsetOldest { get; set; }
        [SerializationSequencer.Attributes.SerializationSequence(28, typeof(UInt32))]
        public UInt32 DataLogOffsetLast { get; set; }

        /// <summary>Future 3 </summary>
        [SerializationSequencer.Attributes.SerializationSequence(29, 12, typeof(byte[]))]
        public byte[] _Future3 { get { return _future3 ?? new byte[12]; } set { if (value != null && value.Length == 12) _future3 = value; } }

        /// <summary>
        /// The three duration and run-time totals are UInt32; the counters from NumPowerOns onward
        /// are UInt16 and top out at 65535.
        /// </summary>
        [SerializationSequencer.Attributes.SerializationSequence(30, typeof(UInt32))]
        public UInt32 TotalAlarmDuration { get; set; }

        [SerializationSequencer.Attributes.SerializationSequence(31, typeof(UInt32))]
        public UInt32 TotalRunTime { get; set; }

        [SerializationSequencer.Attributes.SerializationSequence(32, typeof(UInt32))]
        public UInt32 TotalPumpRunTimeS { get; set; }

        [SerializationSequencer.Attributes.SerializationSequence(33, typeof(UInt16))]
        public UInt16 NumPowerOns { get; set; }

        [SerializationSequencer.Attributes.SerializationSequence(34, typeof(UInt16))]
        public UInt16 NumBatteryShutdowns { get; set; }

        [SerializationSequencer.Attributes.SerializationSequence(35, typeof(UInt16))]
        public UInt16 NumUnexpectedPowerCycles { get; set; }

        [SerializationSequencer.Attributes.SerializationSequence(36, typeof(UInt16))]
        public UInt16 NumBumps { get; set; }

        [SerializationSequencer.Attributes.SerializationSequence(37, typeof(UInt16))]
        public UInt16 NumEvents { get; set; }

        [SerializationSequencer.Attributes.SerializationSequence(38, typeof(UInt16))]
        public UInt16 NumCalibrations { get; set; }

        [SerializationSequencer.Attributes.SerializationSequence(39, typeof(UInt16))]
        public UInt16 NumIrConnections { get; set; }

        /// <summary>
        /// A spare two bytes that sit just before Crc; neither ToString nor Header includes it.
        /// </summary>
        [SerializationSequencer.Attributes.SerializationSequence(40, typeof(UInt16))]
        public UInt16 _Future4 { get; set; }

        /// <summary>
        /// Cyclic Redundancy Check of the data structure.  POSITIONED AT THE END of struct cfg_rsvd_3
        /// </summary>
        [SerializationSequencer.Attributes.SerializationSequence(41, typeof(UInt32))]
        public UInt32 Crc { get; set; }

#endregion


        #region Underlying Fields
        /// <summary>
        /// These match the literal lengths used in the attributes and accessors of _Future1,
        /// _Future2, DebugLevel and _Future3, and those places repeat the numbers rather than
        /// reading these constants.
        /// </summary>
        private const int Future1Size = 39;
        private const int Future2Size = 11;
        private const int DebugLevelSize = 1;
        private const int Future3Size = 12;
        private UInt16 _unitOptionsRaw;
        /// <summary>
        /// Starts as an empty string, not null, so Serial's getter can pad it at once.
        /// </summary>
        private string _serialNumber = string.Empty;
        /// <summary>
        /// Both message fields stay null until set; their getters then supply 23 NULs.
        /// </summary>
        private string _usermsgTop;
        private string _usermsgBot;
        /// <summary>
        /// Each array stays null until a setter accepts one of the right length; until then, its
        /// getter returns a new zero array.
        /// </summary>
        private byte[] _batCapacity;
        private sbyte[] _pumpDutyOffset;
        private byte[] _future1, _future2, _future3;
        private byte[] _fwVersion;
        private byte[] _debugLevel;
        #endregion


    }
}
