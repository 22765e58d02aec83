/*
 * Holds one gas sensor's configuration record as typed properties over raw fields, each raw field
 * tagged with a sequence position (0 to 20) and a wire type for the serialization library. Values
 * such as alarm levels, intervals, sensitivity and timestamps are stored as scaled integers
 * (tenths, seconds, span ADC counts) and converted in paired accessor properties on every read or
 * write. Construction sets SensorType first, then the manufacturer, then FactoryDefaults, because
 * the manufacturer's temperature-compensation row is taken from the table for the current gas
 * type. The manufacturer is never stored: it is read back by matching the first stored coefficient
 * against that same table. ToString and Header produce a CSV row and its matching column list.
 */
using System;
using System.Text;
using DALRERIX.Config.Interfaces;
using SerializationSequencer;
using SerializationSequencer.Attributes;
namespace DALRERIX.Config.Sgc
{
    /* We need to define classes for fixed-size structs that can be used as the base class of polymorphic
        * structs.  Polymorphic structs are structs that change their size and content depending on the runtime type of the struct.
        * For example, gas-specific structs have characteristics that vary depending on whether the unit is overriding a sensor
        * with another/custom sensor.  This class is for the fixed fields defined in the spec.
        */

    /// <summary>
    /// Gas struct mgmt class, containing all the non-polymorphic members
    /// </summary>
    public class SgcGas : ConfigBase, IGas
    {
        #region Constructors and factory defaults
        // These values are from the PPM cal spreadsheet sent over by Temp.  If PPM cal tables pushed back
        // down (unlikely) they can be changed here
        public readonly int[,] TempCompH2S = new[,] { { -229832, -554, -163383 }, { -115258, -540, -53257 }, { -115980, -636, -18634 } };
        /// <summary>
        /// Rows are indexed by the numeric value of SensorMfg (Alphasense, Nemoto, DDScientific),
        /// and the three columns become _TempCompSpan0, _TempCompSpan1 and _TempCompSpan2; the H2S
        /// table above has the same shape.
        /// </summary>
        public readonly int[,] TempCompCo = new[,] { { -204198, -476, -167287 }, { -86430, -596, -5139 }, { -76289, -608, 9162 } };
        /// <summary>
        /// Because the SensorManufacturer getter checks the Alphasense row before the Nemoto row in
        /// column 0, an O2 record whose first coefficient is 0 reads back as Nemoto.
        /// </summary>
        public readonly int[,] TempCompO2 = new[,] { { -435559, -364, -439871 }, { 0, 0, 0 }, { -110817, -712, 14217 } };

        /// <summary>
        /// Stored as the single byte SensorTypeRaw; GasTypeToWindow and FactoryDefaults act only on
        /// the three single-bit values, so a combined value such as H2S | CO matches none of their
        /// cases.
        /// </summary>
        [Flags]
        public enum GasTypes
        {
            H2S = 0x01,
            CO = 0x02,
            O2 = 0x04
        }

        /// <summary>
        /// The numeric values are used directly as row indexes into the TempComp tables, so
        /// renumbering or reordering them changes which coefficients each manufacturer gets.
        /// </summary>
        public enum SensorMfg //temp C sensor types
        {
            Alphasense = 0,
            Nemoto = 1,
            DDScientific = 2
        }

        public override uint FullLen
        {
            get { return 64; }
        }

        /// <summary>
        /// Always 0 for this record type.
        /// </summary>
        public uint GasIndex
        {
            get { return 0; }
        }

        public SgcGas(GasTypes gasType)
            : base(64, 10, 32)
        {
            // SensorTypeRaw starts at 0, which equals no GasTypes value, so this assignment always
            // runs the setter and loads that gas type's default compensation row.
            SensorType = gasType;
            SensorManufacturer = (SensorMfg)(gasType == GasTypes.O2 ? 0 : 2);  //A_Alphasense : C_DDScientifc
            // FactoryDefaults reads the manufacturer back from the row just written and writes the
            // same row again, so the manufacturer chosen here survives the defaults.
            FactoryDefaults();
        }

        /// <summary>
        /// Same as the other constructor, but the default manufacturer loaded by the SensorType
        /// setter is replaced with the given one before the defaults run.
        /// </summary>
        public SgcGas(GasTypes gasType, SensorMfg mfg)
            : base(64, 10, 32) //Header length 10, footer length 32
        {
            SensorType = gasType;
            SensorManufacturer = mfg;
            FactoryDefaults();
        }

        /// <summary>
        /// Manufacturer of the sensor, with default to _CU_sensor_default values in sensorcal.xls
        /// </summary>
        public SensorMfg SensorManufacturer
        {
            // Picks the table for the current SensorType and copies row (int)value into
            // TempCompSpan, so SensorType must already be set; a value outside 0 to 2 throws
            // IndexOutOfRangeException.
            set
            {
                //Note, these values could actually be changed by wideband calibration
                var compTable = SensorType == GasTypes.CO ? TempCompCo :
                                SensorType == GasTypes.O2 ? TempCompO2 :
                                TempCompH2S;
                TempCompSpan = new[] { compTable[(int)value, 0], compTable[(int)value, 1], compTable[(int)value, 2] };
            }
            // Inferred from _TempCompSpan0 only. For example, a CO record holding -86430 reports
            // Nemoto, and any first coefficient matching neither of the first two rows reports
            // DDScientific.
            get
            {
                var compTable = SensorType == GasTypes.CO ? TempCompCo :
                    SensorType == GasTypes.O2 ? TempCompO2 :
                    TempCompH2S;

                if (_TempCompSpan0 == compTable[0, 0])
                    return SensorMfg.Alphasense;
                if (_TempCompSpan0 == compTable[1, 0])
                    return SensorMfg.Nemoto;
                return SensorMfg.DDScientific;
            }
        }

        /// <summary>
        /// Needs SensorType to be set already. If it is not one of the three gas values, the switch
        /// matches no case and every gas-specific field keeps its current value.
        /// </summary>
        public sealed override void FactoryDefaults()
        {
            BumpIntervalDays = 0;//not configurable parameter
            Dummy3 = new byte[11]; //# unused bytes in struct
            Crc = 0; //calced during serialize
            LastPeakSec = 0U; //not configurable
            Tau = 0x05; //hard coded to 0x05 in GC5
            LastCalSec = 0xffffffffU; //LCD will ignore due to unit attempted cal field 
            LastBumpSec = 0xffffffffU; //ignored in GC5

            switch (SensorType)
            {
                case GasTypes.H2S:
                    {
                        AlarmHigh = 15;
                        AlarmLow = 10;
                        CalIntervalDays = 0; //never cal H2S
                        DeadZone = new decimal(1.5);
                        SpanGas = 25;//must always use 25 val for 25 ppm
                        SensorMax = 100;
                        SensorBase = 0;
                        Zero = 204; //no sens for H2S
                        // Sensitivity 350 with the H2S window 24000: 350*24000/2500 = 3360,
                        // *1024/1000 = 3440.64, +0.5 then truncated gives Span 3441.
                        Span = SensitivityToSpan(350, SensorType);
                        MinSpan = 1887;
                        // The getter reads SensorManufacturer back from the coefficient already
                        // stored, so this reloads the current manufacturer's row rather than
                        // choosing a new one.
                        TempCompSpan = new[] { TempCompH2S[(int)SensorManufacturer, 0], TempCompH2S[(int)SensorManufacturer, 1], TempCompH2S[(int)SensorManufacturer, 2] };
                        break;
                    }
                case GasTypes.CO:
                    {
                        AlarmHigh = 200;
                        AlarmLow = 35;
                        CalIntervalDays = 0; //never cal CO
                        DeadZone = new decimal(5.0);
                        SpanGas = 100;
                        SensorMax = 300;
                        SensorBase = 0;
                        Zero = 204; //no sens for CO
                        // Sensitivity 40 with the CO window 82500: 40*82500/2500 = 1320,
                        // *1024/1000 = 1351.68, rounded to Span 1352.
                        Span = SensitivityToSpan(40, SensorType);
                        MinSpan = 1013;  //factory use $220
                        TempCompSpan = new[] { TempCompCo[(int)SensorManufacturer, 0], TempCompCo[(int)SensorManufacturer, 1], TempCompCo[(int)SensorManufacturer, 2] };
                        break;
                    }
                case GasTypes.O2:
                    {
                        AlarmHigh = new decimal(23.5);
                        AlarmLow = new decimal(19.5);
                        CalIntervalDays = 30;
                        DeadZone = new decimal(.5);
                        SpanGas = new decimal(18.0);
                        SensorMax = new decimal(30.0);
                        SensorBase = new decimal(20.9);
                        Zero = 0;
                        Span = SensitivityToSpan(3110.0478468899521531100478469m, SensorType);
                        MinSpan = 13341;//factory use
                        TempCompSpan = new[] { TempCompO2[(int)SensorManufacturer, 0], TempCompO2[(int)SensorManufacturer, 1], TempCompO2[(int)SensorManufacturer, 2] };
                        break;
                    }
            }
        }

        #endregion Constructors and factory defaults

        #region ToString() and Header()

        /// <summary>
        /// Fields are written in the same order as the columns from Header. Sensitivity is computed
        /// from Span, and LastCal, LastPeak and LastBump are DateTimes counted back from the
        /// current clock, so two calls on the same data can differ.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.AppendFormat("{0},{1},{2},{3},", AlarmHigh, AlarmLow, CalIntervalDays, BumpIntervalDays);
            sb.AppendFormat("{0},{1},{2},{3},{4},", SensorType, DeadZone, SpanGas, SensorMax, SensorBase);
            sb.AppendFormat("{0},{1},{2},{3},{4},{5},{6},",
                _TempCompSpan0, _TempCompSpan1, _TempCompSpan2, Zero, Span, Sensitivity, Tau);
            sb.AppendFormat("{0},{1},{2},{3}", LastCal, LastPeak, MinSpan, LastBump);
            return sb.ToString();
        }

        public override string Header()
        {
            var sb = new StringBuilder();
            sb.Append("AlarmHigh,AlarmLow,CalIntervalD,BumpIntervalD,");
            sb.Append("Sensor,Deadzone,SpanGas,SensorMax,SensorBase,");
            sb.Append("TempCompSpan[0],TempCompSpan[1],TempCompSpan[2],Zero,Span,Sensitivity,Tau,");
            sb.Append("LastCal,LastPeak,MinSpan,LastBump");
            return sb.ToString();
        }
        #endregion ToString() and Header()

        #region Properties serialized

        /// <summary>
        /// The Raw property carries the stored value, and AlarmHigh below converts to and from it.
        /// </summary>
        [SerializationSequence(0, typeof(ushort))]
        public ushort AlarmHighRaw
        {
            get;
            set;
        }

        /// <summary>
        /// Stored in tenths and rounded half up before the truncating cast: 23.5 becomes 235.5,
        /// which truncates to 235, and reads back as 23.5. Results outside 0 to 65535 throw
        /// OverflowException. DeadZone, SpanGas, SensorMax, SensorBase and AlarmLow use the same
        /// encoding.
        /// </summary>
        public decimal AlarmHigh
        {
            get { return (decimal)AlarmHighRaw / 10; }
            set { AlarmHighRaw = (ushort)(value * 10 + (decimal).5); }
        }

        [SerializationSequence(1, typeof(ushort))]
        public ushort AlarmLowRaw
        {
            get;
            set;
        }

        public decimal AlarmLow
        {
            get { return (decimal)AlarmLowRaw / 10; }
            set { AlarmLowRaw = (ushort)(value * 10 + (decimal).5); }
        }

        [SerializationSequence(2, typeof(uint))]
        public uint CalIntervalSec
        {
            get;
            set;
        }

        /// <summary>
        /// The getter drops partial days; 30 days stores 2,592,000 seconds.
        /// </summary>
        public ushort CalIntervalDays
        {
            get { return (ushort)(CalIntervalSec / 86400); }
            set { CalIntervalSec = value * 86400u; }
        }

        [SerializationSequence(3, typeof(ushort))]
        public ushort BumpIntervalDays
        {
            get;
            set;
        }

        /// <summary>
        /// The setter silently ignores null or any array whose length is not 11 and keeps the
        /// previous array.
        /// </summary>
        [SerializationSequence(4, 11, typeof(byte[]))]
        public byte[] Dummy3
        {
            get { return _dummy3; }
            set
            {
                if (value != null && value.Length == 11)
                {
                    _dummy3 = value;
                }
            }
        }
        byte[] _dummy3;

        [SerializationSequence(5, typeof(byte))]
        public byte SensorTypeRaw
        {
            get;
            set;
        }

        /// <summary>
        /// The setter acts only when the type changes, and then reloads that type's default
        /// manufacturer row, replacing any custom compensation values. It does not re-run
        /// FactoryDefaults, so alarms, span and other gas-specific fields keep their earlier
        /// values.
        /// </summary>
        public GasTypes SensorType
        {
            get { return (GasTypes)SensorTypeRaw; }
            set
            {
                if (SensorType != value)
                {
                    SensorTypeRaw = (byte)value;
                    SensorManufacturer = (SensorMfg)(value == GasTypes.O2 ? 0 : 2);  //A_Alphasense : C_DDScientifc
                }
            }
        }

        [SerializationSequence(6, typeof(ushort))]
        public ushort DeadZoneRaw
        {
            get;
            set;
        }

        public decimal DeadZone
        {
            get { return (decimal)DeadZoneRaw / 10; }
            set { DeadZoneRaw = (ushort)(value * 10 + (decimal).5); }
        }

        [SerializationSequence(7, typeof(ushort))]
        public ushort SpanGasRaw
        {
            get;
            set;
        }

        public decimal SpanGas
        {
            get { return (decimal)SpanGasRaw / 10; }
            set { SpanGasRaw = (ushort)(value * 10 + (decimal).5); }
        }

        [SerializationSequence(8, typeof(ushort))]
        public ushort SensorMaxRaw
        {
            get;
            set;
        }

        public decimal SensorMax
        {
            get { return (decimal)SensorMaxRaw / 10; }
            set { SensorMaxRaw = (ushort)(value * 10 + (decimal).5); }
        }

        [SerializationSequence(9, typeof(ushort))]
        public ushort SensorBaseRaw
        {
            get;
            set;
        }

        public decimal SensorBase
        {
            get { return (decimal)SensorBaseRaw / 10; }
            set { SensorBaseRaw = (ushort)(value * 10 + (decimal).5); }
        }

        [SerializationSequence(10, typeof(int))]
        public int _TempCompSpan0
        {
            get;
            set;
        }

        [SerializationSequence(11, typeof(int))]
        public int _TempCompSpan1
        {
            get;
            set;
        }

        [SerializationSequence(12, typeof(int))]
        public int _TempCompSpan2
        {
            get;
            set;
        }

        /// <summary>Temperature compensation for the span values, 00 = low temp 36C ; 01 = hi temp 42C</summary>
        public int[] TempCompSpan
        {
            // Returns a new array on each read, so changing its elements does not change the
            // record; assign a whole array instead.
            get { return new[] { _TempCompSpan0, _TempCompSpan1, _TempCompSpan2 }; }
            // Uses the first three elements and ignores any others; a shorter array throws
            // IndexOutOfRangeException.
            set
            {
                _TempCompSpan0 = value[0];
                _TempCompSpan1 = value[1];
                _TempCompSpan2 = value[2];
            }
        }

        [SerializationSequence(13, typeof(ushort))]
        public ushort Zero
        {
            get;
            set;
        }

        [SerializationSequence(14, typeof(ushort))]
        public ushort Span
        {
            get;
            set;
        }

        /// <summary>
        /// Computed from Span using the current SensorType, so the same Span reports a different
        /// sensitivity after the gas type changes.
        /// </summary>
        public decimal Sensitivity
        {
            get { return SpanToSensitivity(Span, SensorType); }
            set { Span = SensitivityToSpan(value, SensorType); }
        }

        /// <summary>
        /// The window is the divisor in the span and sensitivity formulas. Any other value,
        /// including combined flags, gets 0, which makes SensitivityToSpan return 0.
        /// </summary>
        private static uint GasTypeToWindow(GasTypes sensorType)
        {
            switch (sensorType)
            {
                case (GasTypes.H2S):
                    return 24000;
                case (GasTypes.CO):
                    return 82500;
                case (GasTypes.O2):
                    return 14806; //kPa
            }
            return 0;
        }

        private static decimal SpanToSensitivity(decimal val, decimal window)
        {
            // Inverse of the formula below. For example, Span 3441 for H2S gives 3441*1000/1024 =
            // 3360.35, *2500/24000, about 350.04.
            return val * 1000 / 1024 * 2500 / window;
        }

        private static ushort SensitivityToSpan(decimal val, decimal window)
        {
            // Adding 0.5 before the truncating cast rounds half up. Results above 65535 throw
            // OverflowException.
            return (ushort)(val * window / 2500 * 1024 / 1000 + (decimal)0.5);
        }

        /// <summary>
        /// Calc sensitivity from Span ADC value.  Formula from CU32 release_notes_v4.7d_v1
        /// </summary>
        /// <param name="span"></param>
        /// <param name="sensorType"></param>
        /// <returns></returns>
        public static decimal SpanToSensitivity(ushort span, GasTypes sensorType)
        {
            return SpanToSensitivity(span, GasTypeToWindow(sensorType));
        }

        /// <summary>
        /// Calc span adc val from sensitivity.  Formula is inverse of SpanToSensitivity
        /// </summary>
        /// <param name="sensitivity"></param>
        /// <param name="sensorType"></param>
        /// <returns></returns>
        public static ushort SensitivityToSpan(decimal sensitivity, GasTypes sensorType)
        {
            return SensitivityToSpan(sensitivity, GasTypeToWindow(sensorType));
        }

        [SerializationSequence(15, typeof(ushort))]
        public ushort Tau
        {
            get;
            set;
        }

        [SerializationSequence(16, typeof(uint))]
        public uint LastCalSec
        {
            get;
            set;
        }

        /// <summary>
        /// Stored as seconds before the present moment. The default 0xffffffff places it about 136
        /// years back. The setter measures from the current clock, so a round trip drops fractions
        /// of a second.
        /// </summary>
        public DateTime LastCal
        {
            get { return DateTime.Now.AddSeconds(-LastCalSec); }
            set { LastCalSec = (uint)(DateTime.Now - value).TotalSeconds; }
        }

        [SerializationSequence(17, typeof(uint))]
        public uint LastPeakSec
        {
            get;
            set;
        }

        /// <summary>
        /// Read-only; FactoryDefaults sets LastPeakSec to 0, which makes this the current time.
        /// </summary>
        public DateTime LastPeak
        {
            get { return DateTime.Now.AddSeconds(-LastPeakSec); }
        }

        [SerializationSequence(18, typeof(ushort))]
        public ushort MinSpan
        {
            get;
            set;
        }

        [SerializationSequence(19, typeof(uint))]
        public uint LastBumpSec
        {
            get;
            set;
        }

        /// <summary>
        /// Uses the same seconds-before-now encoding as LastCal.
        /// </summary>
        public DateTime LastBump
        {
            get { return DateTime.Now.AddSeconds(-LastBumpSec); }
            set { LastBumpSec = (uint)(DateTime.Now - value).TotalSeconds; }
        }

        [SerializationSequence(20, typeof(ushort))]
        public ushort Crc
        {
            get;
            set;
        }
        #endregion
        #region Unimplemented GC2 properties
        /// <summary>
        /// These members take no part in serialization. Writes are discarded and reads return 0, or
        /// a new empty array for TempCompZero.
        /// </summary>
        public decimal AlarmTwa { set { } get { return 0; } }
        public decimal AlarmStel { set { } get { return 0; } }
        public byte StelIntervalMins { set { } get { return 0; } }
        public byte TwaIntervalHours { set { } get { return 0; } }
        public int _TempCompZero0 { set { } get { return 0; } }
        public int _TempCompZero1 { set { } get { return 0; } }
        public int _TempCompZero2 { set { } get { return 0; } }
        public int[] TempCompZero { set { } get { return new int[0]; } }

        #endregion
    }
}
