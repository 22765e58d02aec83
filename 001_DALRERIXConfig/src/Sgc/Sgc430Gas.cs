using SerializationSequencer.Attributes;
using System;
using System.Linq;
using System.Text;
using DALRERIX.Config.Interfaces;

namespace DALRERIX.Config.Sgc
{
    /// <summary>
    /// The SGC430 GAS record definition.
    /// </summary>
    public class Sgc430Gas : ConfigBase, IGas
    {
        /// <inheritdoc />
        public override uint FullLen
        {
            // This is the sum of the serialized field sizes:
            // 2+2+4+2+11+1+2+2+2+2+4+4+4+2+2+2+4+4+2+4+2 = 64. Adding, removing or resizing a
            // SerializationSequence field must keep this value in step.
            get { return 64; }
        }

        /// <inheritdoc />
        public uint GasIndex
        {
            get { return 0; }
        }

        private ushort di;
        /// <summary>
        /// The AlarmHigh value in ppm * 10.
        /// </summary>
        [SerializationSequence(0, typeof(ushort))]
        public ushort AlarmHighRaw
        {
            get { return di; }
            set { di = value; }
        }
        /// <summary>
        /// Gets or sets high-alarm threshold in ppm.
        /// </summary>
        public decimal AlarmHigh
        {
            get { return AlarmHighRaw / 10m; }
            // The value is rounded half up to tenths, so 23.5 ppm gives 235 and 0.04 ppm gives 0.
            // Values below 0 or above 6553.5 ppm make the decimal-to-ushort cast throw
            // OverflowException.
            set { AlarmHighRaw = (ushort)(value * 10m + 0.5m); }
        }

        private ushort dj;
        /// <summary>
        /// The AlarmLow value in ppm * 10.
        /// </summary>
        [SerializationSequence(1, typeof(ushort))]
        public ushort AlarmLowRaw
        {
            get { return dj; }
            set { dj = value; }
        }
        /// <summary>
        /// Gets or sets low-alarm threshold in ppm.
        /// </summary>
        public decimal AlarmLow
        {
            get { return AlarmLowRaw / 10m; }
            // This uses the same tenths scaling and rounding as AlarmHigh.
            set { AlarmLowRaw = (ushort)(value * 10m + 0.5m); }
        }

        private uint dk;
        /// <summary>
        /// Calibration interval in seconds. Zero means no calibration interval.
        /// </summary>
        [SerializationSequence(2, typeof(uint))]
        public uint CalIntervalSec
        {
            get { return dk; }
            set { dk = value; }
        }

        /// <summary>
        /// Calibration interval in days. Zero means no calibration interval.
        /// </summary>
        public ushort CalIntervalDays
        {
            // Whole days are truncated, so 100000 seconds reads back as 1 day.
            get { return (ushort)(CalIntervalSec / 86400); }
            // This multiplication is done in uint. Only values up to 49710 days fit, since 49711 *
            // 86400 exceeds uint.MaxValue.
            set { CalIntervalSec = value * 86400u; }
        }

        private ushort B;
        /// <summary>
        /// Bump interval in days. Zero means no interval.
        /// </summary>
        [SerializationSequence(3, typeof(ushort))]
        public ushort BumpIntervalDays
        {
            get { return B; }
            set { B = value; }
        }

        private byte[] dl;
        /// <summary>
        /// An 11 byte reserved buffer.
        /// </summary>
        [SerializationSequence(4, 11, typeof(byte[]))]
        public byte[] Dummy3
        {
            get { return dl; }
            // A null array or one whose length is not 11 is ignored without any error, so the
            // field keeps its previous buffer.
            set { if (value != null && value.Length == 11) dl = value; }
        }

        /// <summary>
        /// Sensor type represented as an enumeration.
        /// </summary>
        [SerializationSequence(5, typeof(byte))]
        public byte SensorTypeRaw
        {
            get { return dm; }
            set { dm = value; }
        }

        private byte dm;
        /// <summary>
        /// Gas type from the sensor.
        /// </summary>
        public SgcGas.GasTypes SensorType
        {
            get { return (SgcGas.GasTypes)SensorTypeRaw; }
            set
            {
                // Setting the same type returns early, so the temperature compensation is left as
                // it is. The constructors rely on setting SensorManufacturer again afterwards for
                // this reason.
                if (SensorType == value) return;
                // SensorTypeRaw must be written before SensorManufacturer, because the
                // manufacturer setter picks its table from SensorType. Changing the gas type
                // therefore always overwrites the three TempCompSpan values with that
                // manufacturer's row for the new gas.
                SensorTypeRaw = (byte)value;
                SensorManufacturer = value == SgcGas.GasTypes.O2 ? SgcGas.SensorMfg.Alphasense : SgcGas.SensorMfg.DDScientific;
            }
        }
        
        private ushort b;
        /// <summary>
        /// The deadband in ppm*10.
        /// </summary>
        [SerializationSequence(6, typeof(ushort))]
        public ushort DeadZoneRaw
        {
            get { return b; }
            set { b = value; }
        }
        /// <summary>
        /// The deadband in ppm.
        /// </summary>
        public decimal DeadZone
        {
            get { return DeadZoneRaw / 10m; }
            // This uses the same tenths scaling and rounding as AlarmHigh.
            set { DeadZoneRaw = (ushort)(value * 10m + 0.5m); }
        }

        private ushort C;
        /// <summary>
        /// The span gas concentration in ppm * 10.
        /// </summary>
        [SerializationSequence(7, typeof(ushort))]
        public ushort SpanGasRaw
        {
            get { return C; }
            set { C = value; }
        }
        /// <summary>
        /// Gets or sets the span gas concentration in ppm.
        /// </summary>
        public decimal SpanGas
        {
            get { return SpanGasRaw / 10m; }
            // This uses the same tenths scaling and rounding as AlarmHigh.
            set { SpanGasRaw = (ushort)(value * 10m + 0.5m); }
        }

        private ushort c;
        /// <summary>
        /// Sensor maximum in ppm * 10.
        /// </summary>
        [SerializationSequence(8, typeof(ushort))]
        public ushort SensorMaxRaw
        {
            get { return c; }
            set { c = value; }
        }
        /// <summary>
        /// Gets or sets the sensor max in ppm.
        /// </summary>
        public decimal SensorMax
        {
            get { return SensorMaxRaw / 10m; }
            // This uses the same tenths scaling and rounding as AlarmHigh.
            set { SensorMaxRaw = (ushort)(value * 10m + 0.5m); }
        }

        private ushort D;
        /// <summary>
        /// Sensor reading in ppm at clean air (O2 is 20.9% volume, not 20.9 ppm). Must be surfaced in dalrerix as SensorBase.
        /// </summary>
        /// <because>Sgc calls base SensorBase.</because>
        [SerializationSequence(9, typeof(ushort))]
        public ushort SensorBaseRaw
        {
            get { return D; }
            set { D = value; }
        }
        /// <summary>
        /// Gets or sets the sensor baseline in ppm.
        /// </summary>
        public decimal SensorBase
        {
            get { return SensorBaseRaw / 10m; }
            // This is also stored in tenths. For O2, 20.9 is a percentage by volume rather than
            // ppm, and it is stored as 209.
            set { SensorBaseRaw = (ushort)(value * 10m + 0.5m); }
        }

        private static uint GetZeroAdcCounts(SgcGas.GasTypes gt)
        {
            switch (gt)
            {
                case SgcGas.GasTypes.H2S:
                    return 13000;
                case SgcGas.GasTypes.CO:
                    return 47000;
                case SgcGas.GasTypes.O2:
                    return 9191;
            }
            // Any gas type not listed gives 0, and GetSensitivity would then divide by zero.
            return 0;
        }

        private static decimal GetSensitivity(decimal span, decimal zeroCounts)
        {
            // This is the inverse of GetSpan and divides by zeroCounts, so zeroCounts must not be
            // 0.
            return span * 1000m / 4096m * 2000m / 250m * 1000m / zeroCounts;
        }
        private static ushort GetSpan(decimal sensitivity, decimal zeroCounts)
        {
            // This computes sensitivity * zeroCounts * 0.000512, rounded half up. For H2S, 350 *
            // 13000 * 0.000512 = 2329.6, which gives 2330. A result above 65535 makes the cast
            // throw.
            return (ushort)(sensitivity * zeroCounts / 1000m * 250m / 2000m * 4096m / 1000m + 0.5m);
        }
        /// <summary>
        /// Gets the sensitivity in uV/ppm.
        /// </summary>
        /// <returns>Returns Span in uV/ppm.</returns>
        public static decimal SpanToSensitivity(ushort span, SgcGas.GasTypes sensorType)
        {
            return GetSensitivity(span, GetZeroAdcCounts(sensorType));
        }
        /// <summary>
        /// Gets the span value from sensitivity in uV/ppm.
        /// </summary>
        /// <returns>Returns Span.</returns>
        public static ushort SensitivityToSpan(decimal sensitivity, SgcGas.GasTypes sensorType)
        {
            return GetSpan(sensitivity, GetZeroAdcCounts(sensorType));
        }
        private int dn;
        /// <summary>
        /// Temp comp for the sensor. Span.
        /// </summary>
        [SerializationSequence(10, typeof(int))]
        public int _TempCompSpan0
        {
            get { return dn; }
            set { dn = value; }
        }
        private int dp;
        /// <summary>
        /// Temp comp for the sensor. Span.
        /// </summary>
        [SerializationSequence(11, typeof(int))]
        public int _TempCompSpan1
        {
            get  { return dp; }
            set { dp = value; }
        }

        private int dq;
        /// <summary>
        /// Temp comp for the sensor. Span.
        /// </summary>
        [SerializationSequence(12, typeof(int))]
        public int _TempCompSpan2 
        {
            get { return dq; }
            set { dq = value; }
        }

        /// <summary>
        /// Temp comp for the sensor. Span.
        /// </summary>
        public int[] TempCompSpan
        {
            get { return new int[] { _TempCompSpan0, _TempCompSpan1, _TempCompSpan2 }; }
            // The array must hold at least three elements. Any elements after the third are
            // ignored.
            set { _TempCompSpan0 = value[0]; _TempCompSpan1 = value[1]; _TempCompSpan2 = value[2]; }
        }

        /// <summary>
        /// ADC counts at clean air.
        /// </summary>
        [SerializationSequence(13, typeof(ushort))]
        public ushort Zero { get { return d; } set { d = value; } }

        /// <summary>
        /// ADC counts at test gas. Span cannot be edited. This property is calculated from Sensitivity.
        /// </summary>
        [SerializationSequence(14, typeof(ushort))]
        public ushort Span { get { return E; } set { E = value;} }
        private ushort d, E;

        /// <summary>
        /// The sensitivity value. Uses a constant + Span to calculate this property.
        /// </summary>
        public decimal Sensitivity
        {
            // Because Span is a rounded ushort, Sensitivity read back after a set can differ
            // slightly from the value written.
            get { return GetSensitivity(Span, GetZeroAdcCounts(SensorType)); }
            // The SensorType must be set first, since the zero counts used depend on it.
            set { Span = GetSpan(value, GetZeroAdcCounts(SensorType)); }
        }

        private ushort e;
        /// <summary>
        /// T90 response time. In seconds.
        /// </summary>
        [SerializationSequence( 15, typeof(ushort))]
        public ushort Tau { get { return e; } set { e = value; } }

        private uint dr;
        /// <summary>
        /// Last calibration cumulative second recorded. Read only. A value of 0XFFFFFFFF means there has been no calibration. This is not a date and time.
        /// </summary>
        [SerializationSequence( 16, typeof(uint))]
        public uint LastCalSec { get { return dr; } set { dr = value; } }
        /// <summary>
        /// Gets or sets the last calibration date and time.
        /// </summary>
        public DateTime LastCal { get { return DateTime.Now.AddSeconds(-LastCalSec); } set { this.LastCalSec = (uint)(DateTime.Now - value).TotalSeconds; } }

        private uint ds;
        /// <summary>
        /// Last peak cumulative second recorded. Read only. A value of 0XFFFFFFFF means there has been no peak. This is not a date and time.
        /// </summary>
        [SerializationSequence( 17, typeof(uint))]
        public uint LastPeakSec { get { return ds; } set { ds = value; } }
        /// <summary>
        /// Gets the last peak date and time.
        /// </summary>
        public DateTime LastPeak { get { return DateTime.Now.AddSeconds(-LastPeakSec); } }

        private ushort F;
        /// <summary>
        /// The minimum spanable gas. Read-only.
        /// </summary>
        [SerializationSequence(18, typeof(ushort))]
        public ushort MinSpan
        {
            get { return F; }
            set { F = value; }
        }

        private uint du;
        /// <summary>
        /// Last bump cumulative second. Read only. A value of 0XFFFFFFFF means there has been no bump. This is not a date and time.
        /// </summary>
        [SerializationSequence(19, typeof(uint))]
        public uint LastBumpSec { get { return du; } set { du = value; } }

        /// <summary>
        /// Gets or sets the last bump date and time.
        /// </summary>
        public DateTime LastBump { get { return DateTime.Now.AddSeconds(-LastBumpSec); } set { LastBumpSec = (uint)(DateTime.Now - value).TotalSeconds; } }

        private ushort f;
        /// <summary>
        /// CRC. Must go last in the written output.
        /// </summary>
        [SerializationSequence(20, typeof(ushort))]
        public ushort Crc
        {
            get { return f; }
            set { f = value; }
        }

        /// <summary>
        /// There is no time-weight-average for the SGC.
        /// </summary>
        public decimal AlarmTwa { get { return 0; } set { } }

        /// <summary>
        /// There is no short-term-exposure-limit for the SGC.
        /// </summary>
        public decimal AlarmStel { get { return 0; } set { } }

        /// <summary>
        /// There is no STEL for the SGC, therefore, no STEL interval minutes.
        /// </summary>
        public byte StelIntervalMins { get { return 0; } set { } }

        /// <summary>
        /// There is no TWA for the SGC, therefore, no TWA interval hours.
        /// </summary>
        public byte TwaIntervalHours { get { return 0; } set { } }

        /// <summary>
        /// There is no offset-temperature-compensation for the SGC.
        /// </summary>
        public int _TempCompZero0 { get { return 0; } set { } }

        /// <summary>
        /// There is no offset-temperature-compensation for the SGC.
        /// </summary>
        public int _TempCompZero1 { get { return 0; } set { } }

        /// <summary>
        /// There is no offset-temperature-compensation for the SGC.
        /// </summary>
        public int _TempCompZero2 { get { return 0; } set { } }

        /// <summary>
        /// There is no offset-temperature-compensation for the SGC.
        /// </summary>
        public int[] TempCompZero { get { return new int[0]; } set { } }

        /// <summary>
        /// Gets the temp comp for H2S.
        /// </summary>
        public readonly int[,] TempCompH2S = new[,] { {-229832,-554,-163383}, { -115258, -540, -53257}, { -115980, -636, -18634} };

        /// <summary>
        /// Gets the temp comp for CO.
        /// </summary>
        public readonly int[,] TempCompCo = new[,] { { -204198, -476, -167287 }, { -86430, -596, -5139}, {-76289, -608, 9162} };

        /// <summary>
        /// Gets the temp comp for O2.
        /// </summary>
        public readonly int[,] TempCompO2 = new[,] { { -435559, -364, -439871 }, { 0, 0, 0 }, {-110817, -712, 14217} };

        /// <summary>
        /// Gets or sets the sensor manufacturer better known by TempCompSpan.
        /// </summary>
        public SgcGas.SensorMfg SensorManufacturer
        {
            get
            {
                // The manufacturer is not stored. It is inferred by matching _TempCompSpan0
                // against column 0 of rows 0 and 1 of the gas's table, and any other value reads
                // as DDScientific. For O2, row 1 is all zeros, so a cleared _TempCompSpan0 reads
                // back as Nemoto.
                var tempComp = SensorType == SgcGas.GasTypes.CO ? TempCompCo : SensorType == SgcGas.GasTypes.O2 ? TempCompO2 : TempCompH2S;
                if (_TempCompSpan0 == tempComp[0, 0]) return SgcGas.SensorMfg.Alphasense;
                if (_TempCompSpan0 == tempComp[1, 0]) return SgcGas.SensorMfg.Nemoto;
                return SgcGas.SensorMfg.DDScientific;
            }
            set
            {
                var tempComp = SensorType == SgcGas.GasTypes.CO ? TempCompCo : SensorType == SgcGas.GasTypes.O2 ? TempCompO2 : TempCompH2S;
                // The enum value is used directly as the row index, so only values 0 to 2 are
                // accepted. Any other value throws IndexOutOfRangeException.
                this.TempCompSpan = new[]
                {
                    tempComp[(int) value, 0],
                    tempComp[(int) value, 1],
                    tempComp[(int) value, 2]
                };
            }
        }

        /// <summary>
        /// Public constructor for Sgc430Gas.
        /// </summary>
        /// <param name="gasType">Represents the gas type.</param>
        public Sgc430Gas(SgcGas.GasTypes gasType) : base(64, 10, 32)
        {
            // If gasType equals the type already implied by SensorTypeRaw's initial 0, the
            // SensorType setter returns before choosing a manufacturer. The next line makes sure
            // the temperature compensation is set either way.
            this.SensorType = gasType;
            this.SensorManufacturer = gasType == SgcGas.GasTypes.O2 ? SgcGas.SensorMfg.Alphasense : SgcGas.SensorMfg.DDScientific;
            // FactoryDefaults reads SensorManufacturer back from _TempCompSpan0, so the
            // manufacturer must be set before this call or the defaults would use the wrong row.
            FactoryDefaults();
        }

        /// <summary>
        /// Public constructor for Sgc430Gas.
        /// </summary>
        /// <param name="gasType">Represents the gas type.</param>
        /// <param name="mfg">The sensor manufacturer.</param>
        /// <because>The start config will send a manufacturer.</because>
        public Sgc430Gas(SgcGas.GasTypes gasType, SgcGas.SensorMfg mfg) : base(64, 10, 32)
        {
            this.SensorType = gasType;
            // This sets the compensation row after SensorType, so the given mfg overrides the
            // default chosen by the SensorType setter.
            this.SensorManufacturer = mfg;
            FactoryDefaults();
        }
        /// <summary>
        /// Sets the default properties of the Sgc430Gas.
        /// </summary>
        public sealed override void FactoryDefaults()
        {
            BumpIntervalDays = 0;

            // This must be a new 11-byte array, because the Dummy3 setter ignores any other
            // length.
            Dummy3 = new byte[11];

            Crc = 0;
            LastPeakSec = 0;
            Tau = 5;
            // 0xFFFFFFFF marks that no calibration has happened yet. LastBumpSec uses the same
            // marker for no bump.
            LastCalSec = 0xFFFFFFFF;
            LastBumpSec = 0xFFFFFFFF;

            if (this.SensorType == SgcGas.GasTypes.H2S)
            {
                this.AlarmHigh = 15;
                this.AlarmLow = 10;
                this.CalIntervalDays = 0;

                this.DeadZone = 1.5m;
                this.SpanGas = 25;
                this.SensorMax = 100;
                this.SensorBase = 0;
                this.Zero = 204;

                // With 13000 zero counts, a sensitivity of 350 uV/ppm gives a Span of 2330.
                this.Span =  GetSpan(350 /*sensitivity uV/ppm*/, GetZeroAdcCounts(SensorType));
                this.MinSpan = 1887;

                // This uses the manufacturer already inferred from the current _TempCompSpan0, so
                // the row chosen before this call is kept.
                this.TempCompSpan = new[] { TempCompH2S[(int)SensorManufacturer,0], TempCompH2S[(int)SensorManufacturer,1], TempCompH2S[(int)SensorManufacturer,2]};
            } else if (SensorType == SgcGas.GasTypes.CO)
            {
                this.AlarmHigh = 200;
                this.AlarmLow = 35;
                this.CalIntervalDays = 0;

                this.DeadZone = 5m;
                this.SpanGas = 100;
                this.SensorMax = 300;
                this.SensorBase = 0;
                this.Zero = 204; // ADC counts

                // With 47000 zero counts, 40 * 47000 * 0.000512 = 962.56, so Span is 963.
                this.Span = GetSpan(40m, GetZeroAdcCounts(this.SensorType)); // 40 is the sensitivity in uV/ppm;
                this.MinSpan = 1013;

                this.TempCompSpan = new[] { TempCompCo[(int)SensorManufacturer,0],TempCompCo[(int)SensorManufacturer,1], TempCompCo[(int)SensorManufacturer,2] };
            } else if (this.SensorType == SgcGas.GasTypes.O2)
            {
                this.AlarmHigh = 23.5m;
                this.AlarmLow = 19.5m;
                this.CalIntervalDays = 30; // days
                this.DeadZone = 0.5m;
                this.SpanGas = 18m;
                this.SensorMax = 30;
                this.SensorBase = 20.9m;
                this.Zero = 0; // ADC counts
                this.Span = GetSpan(3110.0478468899521531100478469m, GetZeroAdcCounts(this.SensorType));
                this.MinSpan = 13341;

                this.TempCompSpan = new[] { TempCompO2[(int)SensorManufacturer,0], TempCompO2[(int)SensorManufacturer,1], TempCompO2[(int)SensorManufacturer,2]};
            }
        }

        public override string ToString()
        {
            var sb = new System.Text.StringBuilder();
            // The columns follow the names in Header, in the same order.
            sb.AppendFormat("{0},{1},{2},{3},",
                AlarmHigh,
                AlarmLow,
                CalIntervalDays,
                BumpIntervalDays
                );
            sb.AppendFormat("{0},{1},{2},{3},{4},", 
                SensorType,
                DeadZone, 
                SpanGas, 
                SensorMax, 
                SensorBase);
            sb.AppendFormat("{0},{1},{2},{3},{4},{5},{6},", 
                _TempCompSpan0,
                _TempCompSpan1,
                _TempCompSpan2,
                Zero,
                Span,
                Sensitivity,
                Tau
                );
            sb.AppendFormat("{0},{1},{2},{3}", LastCal, LastPeak, MinSpan, LastBump);

            return sb.ToString();
        }

        public override string Header()
        {
            var sb = new System.Text.StringBuilder();
            sb.Append("AlarmHigh,AlarmLow,CalIntervalD,BumpIntervalD,");
            sb.Append("Sensor,Deadzone,SpanGas,SensorMax,SensorBase,");
            sb.Append("TempCompSpan[0],TempCompSpan[1],TempCompSpan[2],Zero,Span,Sensitivity,Tau,");
            sb.Append("LastCal,LastPeak,MinSpan,LastBump");
            return sb.ToString();
        }
    }
}
