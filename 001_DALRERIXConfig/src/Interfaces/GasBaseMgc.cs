/*
 * Converts one gas channel's configuration record between its stored integer form and typed .NET
 * values, and writes it out as a CSV row. Each stored field is an integer or byte-array property
 * tagged with a SerializationSequence index from 0 to 53. Most of these have a decimal, enum,
 * DateTime or array companion that converts to and from the raw value on every access, so the
 * private fields hold the only copy of the data. The constructors pass ConfigBase an address and
 * two lengths, and FactoryDefaults reloads everything from a zeroed buffer. Header and ToString
 * produce matching column lists.
 */
using System;
using SerializationSequencer.Attributes;
using System.Text;
using DALRERIX.Config.Utils;

namespace DALRERIX.Config.Interfaces
{
    public class GasBaseMgc : ConfigBase, IGasMgc
    {
        /// <summary>
        /// Derives the address from the gas index, so consecutive indices sit 0x108 apart. Index 0
        /// gives 0x3E2 × 0x108 = 994 × 264 = 262,416, and index 1 gives 995 × 264 = 262,680. The
        /// two lengths, 0x20 and 0x68, are the same for every index. The sum is formed as an int
        /// from a byte before the cast, so even index 255 cannot overflow.
        /// </summary>
        public GasBaseMgc(byte gasIndex) : this(gasIndex, (uint)(0x3E2 + gasIndex) * 0x108, 0x20, 0x68) { }

        /// <summary>
        /// Address and lengths go straight to ConfigBase. Only GasIndex is kept here, and it
        /// carries no SerializationSequence tag, so it is not part of the record.
        /// </summary>
        public GasBaseMgc(byte gasIndex, uint address, uint userLen, uint factoryLen) : base(address, userLen, factoryLen)
        {
            GasIndex = gasIndex;
        }

        public override void FactoryDefaults()
        {
            // Passes Parse a new all-zero buffer of FullLen bytes, starting at offset 0. Whatever
            // Parse assigns from those zero bytes becomes the default state.
            Parse(new byte[FullLen], 0, 0);
        }

        /// <summary>
        /// Builds one data row of 46 values in exactly the order Header names them. It writes the
        /// derived properties, so tenths are already divided out and LastCal and LastBump appear as
        /// DateTime text. No format provider is passed, so numbers and dates follow the current
        /// culture. Serial, Revision, SensorMin, the Future blocks and Crc are not written.
        /// </summary>
        public override String ToString()
        {
            StringBuilder s = new StringBuilder();

            // Turns any comma in the options text into '|' so that a combination of flags stays in
            // one column. For example, "A, B" becomes "A| B".
            s.AppendFormat("{0},", Options.ToString().Replace(',', '|'));
            s.AppendFormat("{0},{1},{2},{3},",
                AlarmTwa, AlarmStel, AlarmLow, AlarmHigh);
            s.AppendFormat("{0},{1},{2},{3},{4},{5},",
                SpanGas, SensorBase, CalIntervalDays, BumpIntervalDays, StelIntervalMins, TwaIntervalHours);
            s.AppendFormat("{0},{1},{2},{3},{4},{5},",
                TempCompSpan[0], TempCompSpan[1], TempCompSpan[2],
                TempCompZero[0], TempCompZero[1], TempCompZero[2]);
            s.AppendFormat("{0},{1},{2},{3},{4},{5},",
                SensorGain, 
                MinSensitivity,
                MinZeroAdc,
                MaxZeroAdc,
                AdcMaxCount,
                AdcMaxMv);
            // DeadZoneZeroPercent comes after DeadZoneZeroPosMax here, although its sequence index
            // 27 falls between DeadZoneZeroNeg and DeadZoneZeroPosMin. The CSV order is
            // independent of the record order and only has to match Header.
            s.AppendFormat("{0},{1},{2},{3},{4},{5},{6},",
                SensorMax, ScaleFactor, 
                DeadZoneZeroNeg, 
                DeadZoneZeroPosMin,
                DeadZoneZeroPosMax,
                DeadZoneZeroPercent, DeadZoneSpan);
            s.AppendFormat("{0},{1},{2},",
                SpanTimeS, SelfTestFailLimit, SelfTestIntervalS);
            s.AppendFormat("{0},{1},{2},{3},",
                CrossSensH2s, CrossSensCo, CrossSensO2, CrossSensLel);
            s.AppendFormat("{0},{1},{2},{3},{4},{5},",
                Zero, Span, Sensitivity, Tau, LastCal, LastBump);
            // This last group has no trailing comma, so the row ends on LastSensitivity. Every
            // earlier group ends with a comma to separate it from the next.
            s.AppendFormat("{0},{1},{2}",
                CalAttempt, LastTau, LastSensitivity);

            return s.ToString();
        }

        /// <summary>
        /// Column names for the ToString row. Adding, removing or moving a column means editing
        /// both methods at the same position, or the values shift under the wrong names.
        /// </summary>
        public override String Header()
        {
            StringBuilder s = new StringBuilder();

            s.Append("Options,");
            s.Append("AlarmTwa,AlarmStel,AlarmLow,AlarmHigh,");
            s.Append("SpanGas,SensorBase,CalIntervalDays,BumpIntervalDays,StelIntervalMins,TwaIntervalHours,");
            s.Append("TempCompSpan[0],TempCompSpan[1],TempCompSpan[2],TempCompZero[0],TempCompZero[1],TempCompZero[2],");
            s.Append("SensorGain,MinSensitivity,MinZeroAdc,MaxZeroAdc,AdcMaxCount,AdcMaxMv,");
            s.Append("SensorMax,ScaleFactor,DeadZoneZeroNeg,DeadZoneZeroPosMin,DeadZoneZeroPosMax,DeadZoneZeroPercent,DeadZoneSpan,");
            s.Append("SpanTimeS,SelfTestFailLimit,SelfTestIntervalS,");
            s.Append("CrossSensH2s,CrossSensCo,CrossSensO2,CrossSensLel,");
            s.Append("Zero,Span,Sensitivity,Tau,LastCal,LastBump,");
            s.Append("CalAttempt,LastTau,LastSensitivity");

            return s.ToString();
        }

        /// <summary>
        /// Holds the constructor's byte widened to uint. Subclasses may change it through the
        /// protected setter, but no serialized field depends on it.
        /// </summary>
        public uint GasIndex { get; protected set; }

        #region Private Property Fields
        /// <summary>
        /// Backing fields for all 16-bit values. Signed quantities such as SensorMin and the
        /// cross-sensitivities are kept here as unsigned bit patterns and reinterpreted by their
        /// accessors.
        /// </summary>
        private ushort __optionsRaw, _sensorMinUnsigned, _alarmTwaRaw, _alarmStelRaw,
            _alarmLowRaw, _alarmHighRaw, _spanGasRaw, _sensorBaseRaw, _calIntervalDays, _bumpIntervalDays,
            _sensorMaxRaw, _scaleFactor, _deadZoneSpanRaw, _selfTestIntervalS,
            _minSensitivityRaw, _minZeroAdc, _maxZeroAdc, _adcMaxCount, _adcMaxMv,
            _crossSensH2s, _crossSensCo, _crossSensO2, _crossSensLel,
            _zero, _span, _sensitivity, _tau, _lastSensitivity;

        /// <summary>
        /// Byte-wide fields. The decimal wrappers over these in tenths can only hold 0 to 25.5.
        /// </summary>
        private byte _stelIntervalMins, _twaIntervalHours, _deadZoneZeroNegRaw, _deadZoneZeroPercent,
            _deadZoneZeroPosMinRaw, _deadZoneZeroPosMaxRaw, _spanTimeS, _selfTestFailLimit, _calAttemptRaw, _lastTau;

        /// <summary>
        /// Reserved blocks. The sizes 12, 10, 4 and 116 appear both in the attributes and in the
        /// setter length checks, so a constant and its attribute must change together.
        /// </summary>
        protected byte[] _future1;
        protected const int Future1Size = 12;
        
        /// <summary>
        /// Signed 32-bit temperature-compensation coefficients. Each is exposed on its own and also
        /// as one of two three-element arrays.
        /// </summary>
        private int _tempCompSpan0, _tempCompSpan1, _tempCompSpan2, _tempCompZero0, _tempCompZero1, _tempCompZero2;

        /// <summary>
        /// _lastCal and _lastBump hold seconds counts that LastCal and LastBump convert through
        /// UnixTime.
        /// </summary>
        private uint _sensorGain, _lastCal, _lastBump, _serial, _revision;

        protected byte[] _future2;
        protected const int Future2Size = 10;
        
        protected byte[] _future3;
        protected const int Future3Size = 4;

        protected byte[] _future4;
        protected const int Future4Size = 116;

        /// <summary>
        /// Last field, at sequence 53. The declared types of indices 0–53 add up to 256 bytes. The
        /// running total reaches 32 (0x20) after index 11 and 136 (0x20 + 0x68) after index 51.
        /// </summary>
        private uint _crc;
        #endregion

        #region Property Accessors
        #region optionRaw
        /// <summary>
        /// Sequence indices run without gaps from 0 to 53. Each attribute pairs an index with the
        /// field's stored type, and byte arrays also carry a length.
        /// </summary>
        [SerializationSequence(0, typeof(ushort))]
        public ushort _OptionsRaw
        {
            get { return __optionsRaw; }
            set { __optionsRaw = value; }
        }
        /// <summary>
        /// The options of this gas element.
        /// </summary>
        public MgcGasOptionsFlags Options
        {
            // The cast reinterprets the 16 bits unchanged, so bits that match no named flag
            // survive a read and write-back.
            get { return (MgcGasOptionsFlags)_OptionsRaw; }
            set { _OptionsRaw = (ushort)value; }
        }
        #endregion

        #region alarmTwaRaw, alarmTwa
        /// <summary>
        /// AlarmTwa's raw value.
        /// </summary>
        [SerializationSequence(1, typeof(ushort))]
        public ushort AlarmTwaRaw
        {
            get { return _alarmTwaRaw; }
            set { _alarmTwaRaw = value; }
        }

        /// <summary>
        /// The TWA alarm level (rounded to the nearest 0.1).
        /// </summary>
        public decimal AlarmTwa
        {
            get { return AlarmTwaRaw / 10M; }
            // Scales by ten, adds 0.05, then converts to ushort, which truncates toward zero. For
            // example, 12.37 becomes 123.75, which is stored as 123 and reads back as 12.3.
            // Decimal-to-integer conversion checks the range even outside a checked context, so
            // values above 6553.5, or at or below -0.105, throw OverflowException.
            set { AlarmTwaRaw = (ushort)((value * 10M) + 0.05M); }
        }
        #endregion

        #region alarmStelRaw, alarmStel
        /// <summary>
        /// AlarmStel raw value.
        /// </summary>
        [SerializationSequence(2, typeof(ushort))]
        public ushort AlarmStelRaw
        {
            get { return _alarmStelRaw; }
            set { _alarmStelRaw = value; }
        }

        /// <summary>
        /// The STEL alarm level (rounded to the nearest 0.1).
        /// </summary>
        public decimal AlarmStel
        {
            get { return AlarmStelRaw / 10M; }
            // Same tenths encoding and limits as AlarmTwa.
            set { AlarmStelRaw = (ushort)((value * 10M) + 0.05M); }
        }
        #endregion

        #region alarmLowRaw, alarmLow
        /// <summary>
        /// AlarmLow raw value.
        /// </summary>
        [SerializationSequence(3, typeof(ushort))]
        public ushort AlarmLowRaw
        {
            get { return _alarmLowRaw; }
            set { _alarmLowRaw = value; }
        }

        /// <summary>
        /// The low alarm level (rounded to nearest 0.1).
        /// </summary>
        public decimal AlarmLow
        {
            get { return AlarmLowRaw / 10M; }
            // Same tenths encoding as the other alarm levels. For example, 19.5 is stored as 195.
            set { AlarmLowRaw = (ushort)((value * 10M) + 0.05M); }
        }
        #endregion

        #region alarmHighRaw, alarmHigh
        /// <summary>
        /// AlarmHigh raw value.
        /// </summary>
        [SerializationSequence(4, typeof(ushort))]
        public ushort AlarmHighRaw
        {
            get { return _alarmHighRaw; }
            set { _alarmHighRaw = value; }
        }

        /// <summary>
        /// The high alarm level (rounded to nearest 0.1).
        /// </summary>
        public decimal AlarmHigh
        {
            get { return AlarmHighRaw / 10M; }
            // Same tenths encoding. An input of 6553.6 becomes 65536.05, which exceeds ushort and
            // throws.
            set { AlarmHighRaw = (ushort)((value * 10M) + 0.05M); }
        }
        #endregion

        #region spanGasRaw, spanGas
        /// <summary>
        /// SpanGas raw value.
        /// </summary>
        [SerializationSequence(5, typeof(ushort))]
        public ushort SpanGasRaw
        {
            get { return _spanGasRaw; }
            set { _spanGasRaw = value; }
        }

        /// <summary>
        /// The target gas concentration of the calibration gas.
        /// </summary>
        public decimal SpanGas
        {
            get { return SpanGasRaw / 10M; }
            // A span gas of 50 is stored as 500 and reads back as 50.0.
            set { SpanGasRaw = (ushort)((value * 10M) + 0.05M); }
        }
        #endregion

        #region sensorBaseRaw, sensorBase
        [SerializationSequence(6, typeof(ushort))]
        public ushort SensorBaseRaw
        {
            get { return _sensorBaseRaw; }
            set { _sensorBaseRaw = value; }
        }

        public decimal SensorBase
        {
            get { return SensorBaseRaw / 10M; }
            // Tenths, with the same truncation and OverflowException limits as the alarm levels.
            set { SensorBaseRaw = (ushort)((value * 10M) + 0.05M); }
        }
        #endregion

        #region calIntervalDays
        [SerializationSequence(7, typeof(ushort))]
        public ushort CalIntervalDays
        {
            get { return _calIntervalDays; }
            set { _calIntervalDays = value; }
        }
        #endregion
        #region bumpIntervalDays
        [SerializationSequence(8, typeof(ushort))]
        public ushort BumpIntervalDays
        {
            get { return _bumpIntervalDays; }
            set { _bumpIntervalDays = value; }
        }
        #endregion
        
        #region stelIntervalMins
        [SerializationSequence(9, typeof(byte))]
        public byte StelIntervalMins
        {
            get { return _stelIntervalMins; }
            set { _stelIntervalMins = value; }
        }
        #endregion

        #region twaIntervalHours
        [SerializationSequence(10, typeof(byte))]
        public byte TwaIntervalHours
        {
            get { return _twaIntervalHours; }
            set { _twaIntervalHours = value; }
        }
        #endregion

        #region _Future1
        [SerializationSequence(11, Future1Size, typeof(byte[]))]
        public byte[] _Future1
        {
            // Returns a fresh zero-filled array of the declared size while nothing valid has been
            // stored. Once an array is stored, the getter returns that same array, so writing into
            // it changes the record.
            get { return _future1 ?? new byte[Future1Size]; }
            // Null or wrong-length arrays are ignored silently, and the previous contents stay.
            set { if (value != null && value.Length == Future1Size) { _future1 = value; } }
        }
        #endregion

        #region tempCompSpanRaw
        [SerializationSequence(12, typeof(int))]
        public int _TempCompSpan0
        {
            get { return _tempCompSpan0; }
            set { _tempCompSpan0 = value; }
        }

        [SerializationSequence(13, typeof(int))]
        public int _TempCompSpan1
        {
            get { return _tempCompSpan1; }
            set { _tempCompSpan1 = value; }
        }

        [SerializationSequence(14, typeof(int))]
        public int _TempCompSpan2
        {
            get { return _tempCompSpan2; }
            set { _tempCompSpan2 = value; }
        }

        public int[] TempCompSpan
        {
            // Builds a new array on each read, so changing an element of the result does not touch
            // the fields. Assign a whole array back to make a change.
            get { return new[] { _TempCompSpan0, _TempCompSpan1, _TempCompSpan2 }; }
            set
            {
                // The value must have at least three elements, or an index exception is thrown,
                // and null throws as well. Extra elements are ignored.
                _TempCompSpan0 = value[0];
                _TempCompSpan1 = value[1];
                _TempCompSpan2 = value[2];
            }
        }
        #endregion

        #region tempCompZeroRaw
        [SerializationSequence(15, typeof(int))]
        public int _TempCompZero0
        {
            get { return _tempCompZero0; }
            set { _tempCompZero0 = value; }
        }

        [SerializationSequence(16, typeof(int))]
        public int _TempCompZero1
        {
            get { return _tempCompZero1; }
            set { _tempCompZero1 = value; }
        }

        [SerializationSequence(17, typeof(int))]
        public int _TempCompZero2
        {
            get { return _tempCompZero2; }
            set { _tempCompZero2 = value; }
        }

        public int[] TempCompZero
        {
            // Same copy-on-read behaviour as TempCompSpan. The elements are the three signed
            // coefficients at sequence 15–17.
            get { return new[] { _TempCompZero0, _TempCompZero1, _TempCompZero2 }; }
            set
            {
                _TempCompZero0 = value[0];
                _TempCompZero1 = value[1];
                // If the array is too short, the earlier assignments have already happened before
                // the exception.
                _TempCompZero2 = value[2];
            }
        }
        #endregion
        #region sensorGain
        [SerializationSequence(18, typeof(uint))]
        public uint SensorGain
        {
            get { return _sensorGain; }
            set { _sensorGain = value; }
        }
        #endregion
        #region minSensitivityRaw, minSensitivity
        [SerializationSequence(19, typeof(ushort))]
        public ushort MinSensitivityRaw
        {
            get { return _minSensitivityRaw; }
            set { _minSensitivityRaw = value; }
        }

        public decimal MinSensitivity
        {
            get { return (decimal)MinSensitivityRaw; }
            // Whole units with no scaling. The 0.05 only lifts values within 0.05 below an
            // integer, so 12.96 stores 13 while 12.9 stores 12.
            set { MinSensitivityRaw = (ushort)(value + 0.05M); }
        }
        #endregion
        #region minZeroAdc
        [SerializationSequence(20, typeof(ushort))]
        public ushort MinZeroAdc
        {
            get { return _minZeroAdc; }
            set { _minZeroAdc = value; }
        }
        #endregion
        #region maxZeroAdc
        [SerializationSequence(21, typeof(ushort))]
        public ushort MaxZeroAdc
        {
            get { return _maxZeroAdc; }
            set { _maxZeroAdc = value; }
        }
        #endregion
        #region adcMaxCount
        [SerializationSequence(22, typeof(ushort))]
        public ushort AdcMaxCount
        {
            get { return _adcMaxCount; }
            set { _adcMaxCount = value; }
        }
        #endregion
        #region adcMaxMv
        [SerializationSequence(23, typeof(ushort))]
        public ushort AdcMaxMv
        {
            get { return _adcMaxMv; }
            set { _adcMaxMv = value; }
        }
        #endregion

        #region sensorMaxRaw, sensorMax
        [SerializationSequence(24, typeof(ushort))]
        public ushort SensorMaxRaw
        {
            get { return _sensorMaxRaw; }
            set { _sensorMaxRaw = value; }
        }

        public decimal SensorMax
        {
            get { return SensorMaxRaw / 10M; }
            // Tenths like the alarm levels. A maximum of 100 is stored as 1000.
            set { SensorMaxRaw = (ushort)((value * 10M) + 0.05M); }
        }
        #endregion
        #region scaleFactor
        [SerializationSequence(25, typeof(ushort))]
        public ushort ScaleFactor
        {
            get { return _scaleFactor; }
            set { _scaleFactor = value; }
        }
        #endregion
        #region deadZoneZeroNeg, deadZoneZeroNegRaw
        [SerializationSequence(26, typeof(byte))]
        public byte DeadZoneZeroNegRaw
        {
            get { return _deadZoneZeroNegRaw; }
            set { _deadZoneZeroNegRaw = value; }
        }

        public decimal DeadZoneZeroNeg
        {
            get { return DeadZoneZeroNegRaw / 10M; }
            // A byte in tenths holds 0 to 25.5. An input of 25.6 becomes 256.05, which is out of
            // byte range and throws.
            set { DeadZoneZeroNegRaw = (byte)((value * 10M) + 0.05M); }
        }
        #endregion

        #region deadZoneZeroPercentRaw, deadZoneZeroPercent
        [SerializationSequence(27, typeof(byte))]
        public byte DeadZoneZeroPercent
        {
            get { return _deadZoneZeroPercent; }
            set { _deadZoneZeroPercent = value; }
        }
        #endregion

        #region deadZoneZeroPosMin, deadZoneZeroPosMinRaw
        [SerializationSequence(28, typeof(byte))]
        public byte DeadZoneZeroPosMinRaw
        {
            get { return _deadZoneZeroPosMinRaw; }
            set { _deadZoneZeroPosMinRaw = value; }
        }

        public decimal DeadZoneZeroPosMin
        {
            get { return DeadZoneZeroPosMinRaw / 10M; }
            // Same byte-in-tenths encoding as DeadZoneZeroNeg, holding 0 to 25.5.
            set { DeadZoneZeroPosMinRaw = (byte)((value * 10M) + 0.05M); }
        }
        #endregion

        #region deadZoneZeroPosMax, deadZoneZeroPosMaxRaw
        [SerializationSequence(29, typeof(byte))]
        public byte DeadZoneZeroPosMaxRaw
        {
            get { return _deadZoneZeroPosMaxRaw; }
            set { _deadZoneZeroPosMaxRaw = value; }
        }

        public decimal DeadZoneZeroPosMax
        {
            get { return DeadZoneZeroPosMaxRaw / 10M; }
            // Same limit as DeadZoneZeroPosMin. An input of 2.5 is stored as 25.
            set { DeadZoneZeroPosMaxRaw = (byte)((value * 10M) + 0.05M); }
        }
        #endregion
        #region deadZoneSpanRaw, deadZoneSpan
        [SerializationSequence(30, typeof(ushort))]
        public ushort DeadZoneSpanRaw
        {
            get { return _deadZoneSpanRaw; }
            set { _deadZoneSpanRaw = value; }
        }

        public decimal DeadZoneSpan
        {
            get { return DeadZoneSpanRaw / 10M; }
            // A 16-bit field in tenths, so it holds up to 6553.5, unlike the byte-wide dead zones.
            set { DeadZoneSpanRaw = (ushort)((value * 10M) + 0.05M); }
        }
        #endregion
        #region spanTimeS
        [SerializationSequence(31, typeof(byte))]
        public byte SpanTimeS
        {
            get { return _spanTimeS; }
            set { _spanTimeS = value; }
        }
        #endregion
        #region selfTestFailLimit
        [SerializationSequence(32, typeof(byte))]
        public byte SelfTestFailLimit
        {
            get { return _selfTestFailLimit; }
            set { _selfTestFailLimit = value; }
        }
        #endregion
        #region selfTestIntervalS
        [SerializationSequence(33, typeof(ushort))]
        public ushort SelfTestIntervalS
        {
            get { return _selfTestIntervalS; }
            set { _selfTestIntervalS = value; }
        }
        #endregion

        #region _sensorMinUnsigned, sensorMinRaw, sensorMin
        [SerializationSequence(34, typeof(ushort))]
        public ushort _SensorMinUnsigned
        {
            get { return _sensorMinUnsigned; }
            set { _sensorMinUnsigned = value; }
        }

        public Int16 SensorMinRaw
        {
            // Reinterprets the stored bits as signed, so 0xFFF6 reads as -10. The unchecked casts
            // keep out-of-range patterns from throwing in either direction.
            get { return unchecked((Int16)_SensorMinUnsigned); }
            set { _SensorMinUnsigned = unchecked((UInt16)value); }
        }

        public decimal SensorMin
        {
            get { return SensorMinRaw / 10M; }
            // No 0.05 is added, so the value truncates toward zero. For example, -1.27 becomes
            // -12.7, is stored as -12 and reads back as -1.2. Values outside -3276.8 to 3276.7
            // throw OverflowException.
            set { SensorMinRaw = (Int16)(value * 10M); }
        }
        #endregion
        #region _Future2
        [SerializationSequence(35, Future2Size, typeof(byte[]))]
        public byte[] _Future2
        {
            get { return _future2 ?? new byte[Future2Size]; }
            set { if (value != null && value.Length == Future2Size) { _future2 = value; } }
        }
        #endregion

        #region crossSensH2sRaw
        /// <summary>
        /// Cross sensitivity H2S raw value.
        /// </summary>
        [SerializationSequence(36, typeof(ushort))]
        public ushort CrossSensH2sRaw
        {
            get { return _crossSensH2s; }
            set { _crossSensH2s = value; }
        }

        public decimal CrossSensH2s
        {
            // Reads the unsigned raw value as a signed 16-bit number before scaling. For example,
            // raw 0xFFE7 becomes -25, which reads as -2.5.
            get { return (Int16)CrossSensH2sRaw / 10M; }
            // Converts to Int16 first, which truncates and throws beyond -3276.8 to 3276.7, then
            // stores the bit pattern unchecked. For example, -2.5 is stored as 65511 (0xFFE7).
            set { CrossSensH2sRaw = unchecked((UInt16)(Int16)(value * 10M)); }
        }
        #endregion

        #region crossSensCoRaw
        /// <summary>
        /// Cross sensitivity CO raw value.
        /// </summary>
        [SerializationSequence(37, typeof(ushort))]
        public ushort CrossSensCoRaw
        {
            get { return _crossSensCo; }
            set { _crossSensCo = value; }
        }

        public decimal CrossSensCo
        {
            get { return (Int16)CrossSensCoRaw / 10M; }
            // Same signed-tenths encoding as CrossSensH2s.
            set { CrossSensCoRaw = unchecked((UInt16)(Int16)(value * 10M)); }
        }
        #endregion

        #region crossSensO2Raw
        /// <summary>
        /// Cross sensitivity O2 raw value.
        /// </summary>
        [SerializationSequence(38, typeof(ushort))]
        public ushort CrossSensO2Raw
        {
            get { return _crossSensO2; }
            set { _crossSensO2 = value; }
        }

        public decimal CrossSensO2
        {
            get { return (Int16)CrossSensO2Raw / 10M; }
            // Same signed-tenths encoding. For example, 0.3 is stored as 3.
            set { CrossSensO2Raw = unchecked((UInt16)(Int16)(value * 10M)); }
        }
        #endregion

        #region crossSensLelRaw
        /// <summary>
        /// Cross sensitivity LEL raw value.
        /// </summary>
        [SerializationSequence(39, typeof(ushort))]
        public ushort CrossSensLelRaw
        {
            get { return _crossSensLel; }
            set { _crossSensLel = value; }
        }

        public decimal CrossSensLel
        {
            get { return (Int16)CrossSensLelRaw / 10M; }
            // Same signed-tenths encoding and limits as the other cross-sensitivities.
            set { CrossSensLelRaw = unchecked((UInt16)(Int16)(value * 10M)); }
        }
        #endregion

        /// <summary>
        /// Raw value of cross sensitivty.
        /// </summary>
        public UInt16[] CrossSensRaw
        {
            // Returns a new array on each read, in the order H2S, CO, O2, LEL. The setter needs at
            // least four elements in that order.
            get { return new[] { CrossSensH2sRaw, CrossSensCoRaw, CrossSensO2Raw, CrossSensLelRaw }; }
            set { CrossSensH2sRaw = value[0]; CrossSensCoRaw = value[1]; CrossSensO2Raw = value[2]; CrossSensLelRaw = value[3]; }
        }

        /// <summary>
        /// Gets or sets the cross-sensitivity data.
        /// </summary>
        public decimal[] CrossSens
        {
            get { return new[] { CrossSensH2s, CrossSensCo, CrossSensO2, CrossSensLel }; }
            // Assigns through the decimal setters in order. If a later element overflows, the
            // earlier ones have already been changed.
            set { CrossSensH2s = value[0]; CrossSensCo = value[1]; CrossSensO2 = value[2]; CrossSensLel = value[3]; }
        }

        #region zero
        [SerializationSequence(40, typeof(ushort))]
        public ushort Zero
        {
            // Zero, Span and Tau are plain counts with no scaling, unlike the tenths-based
            // properties.
            get { return _zero; }
            set { _zero = value; }
        }
        #endregion
        #region span
        [SerializationSequence(41, typeof(ushort))]
        public ushort Span
        {
            get { return _span; }
            set { _span = value; }
        }
        #endregion
        #region sensitivityRaw, sensitivity
        [SerializationSequence(42, typeof(ushort))]
        public ushort SensitivityRaw
        {
            get { return _sensitivity; }
            set { _sensitivity = value; }
        }

        public decimal Sensitivity
        {
            get { return (decimal)SensitivityRaw; }
            // Whole units, with the same truncation as MinSensitivity.
            set { SensitivityRaw = (ushort)(value + 0.05M); }
        }
        #endregion
        #region tau
        [SerializationSequence(43, typeof(ushort))]
        public ushort Tau
        {
            get { return _tau; }
            set { _tau = value; }
        }
        #endregion

        #region lastCalSec, lastCal
        [SerializationSequence(44, typeof(uint))]
        public UInt32 LastCalSec
        {
            get { return _lastCal; }
            set { _lastCal = value; }
        }

        public DateTime LastCal
        {
            // The seconds count is converted only through UnixTime, so any range or time-zone
            // handling belongs to that helper.
            get { return UnixTime.ToDateTime(LastCalSec); }
            set { LastCalSec = UnixTime.FromDateTime(value); }
        }
        #endregion

        #region lastBumpSec, lastBump
        [SerializationSequence(45, typeof(uint))]
        public UInt32 LastBumpSec
        {
            get { return _lastBump; }
            set { _lastBump = value; }
        }

        public DateTime LastBump
        {
            get { return UnixTime.ToDateTime(LastBumpSec); }
            // Same seconds conversion through UnixTime as LastCal.
            set { LastBumpSec = UnixTime.FromDateTime(value); }
        }
        #endregion

        #region serial
        [SerializationSequence(46, typeof(uint))]
        public uint Serial
        {
            get { return _serial; }
            set { _serial = value; }
        }
        #endregion

        #region revision
        [SerializationSequence(47, typeof(uint))]
        public uint Revision
        {
            get { return _revision; }
            set { _revision = value; }
        }
        #endregion

        #region calAttemptRaw, calAttempt
        [SerializationSequence(48, typeof(byte))]
        public byte _CalAttemptRaw
        {
            get { return _calAttemptRaw; }
            set { _calAttemptRaw = value; }
        }

        public GasCalAttempt CalAttempt
        {
            // Plain cast of the stored byte, so values with no named member are kept as numbers.
            get { return (GasCalAttempt)_CalAttemptRaw; }
            set { _CalAttemptRaw = (byte)value; }
        }
        #endregion
        #region lastTau
        [SerializationSequence(49, typeof(byte))]
        public byte LastTau
        {
            get { return _lastTau; }
            set { _lastTau = value; }
        }
        #endregion
        #region lastSensitivityRaw, lastSensitivity
        [SerializationSequence(50, typeof(ushort))]
        public ushort LastSensitivityRaw
        {
            get { return _lastSensitivity; }
            set { _lastSensitivity = value; }
        }

        public decimal LastSensitivity
        {
            get { return (decimal)LastSensitivityRaw; }
            // Whole units, with the same truncation as MinSensitivity and Sensitivity.
            set { LastSensitivityRaw = (ushort)(value + 0.05M); }
        }
        #endregion

        #region _Future3
        [SerializationSequence(51, Future3Size, typeof(byte[]))]
        public byte[] _Future3
        {
            get { return _future3 ?? new byte[Future3Size]; }
            set { if (value != null && value.Length == Future3Size) { _future3 = value; } }
        }
        #endregion

        #region _Future4
        [SerializationSequence(52, Future4Size, typeof(byte[]))]
        public byte[] _Future4
        {
            // The largest reserved block, sitting just before Crc. It follows the same rules as
            // the other Future properties: zeros when unset, and an exact length on set.
            get { return _future4 ?? new byte[Future4Size]; }
            set { if (value != null && value.Length == Future4Size) { _future4 = value; } }
        }
        #endregion
        #region crc
        [SerializationSequence(53, typeof(uint))]
        public uint Crc
        {
            // The value is stored and returned exactly as given. This class neither computes nor
            // compares it, so changing other fields leaves it untouched.
            get { return _crc; }
            set { _crc = value; }
        }
        #endregion
        #endregion
    }
}
