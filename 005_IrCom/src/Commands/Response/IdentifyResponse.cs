using System;
using System.Globalization;
using SerializationSequencer.Attributes;

namespace IrCom.Commands.Response
{
    /// <summary>
    /// Eighteen-byte identity reply: one byte each for ID, hardware, firmware and sensors, a 4-byte
    /// time, then a 10-character serial number.
    /// </summary>
    public class IdentifyResponse : MultiByteResponse
    {
        /// <summary>
        /// The numbering follows declaration order from 0, which is how the device sends the
        /// instrument ID byte, so the members must not be reordered.
        /// </summary>
        public enum Ids
        {
            /// <summary>
            /// SingleGas Clip with On/Off switch
            /// </summary>
            SingleGasClip,
            /// <summary>
            /// Special SingleGasClip with bigger charge current for test station use.
            /// </summary>
            TestStationSingleGasClip,
            /// <summary>
            /// PSM ProteG? ZM device with Sliding/Click switch.
            /// </summary>
            ProtegeZm,
            /// <summary>
            /// Special ProteG ZM with bigger charge current for test station use.
            /// Does not implement IR Power switch and will not enter low-power state.
            /// </summary>
            TestStationProtegeZm,
            /// <summary>
            /// Renriren Clip with Hold/Press switch.
            /// </summary>
            RenrirenClip,
            /// <summary>
            /// Special RenrirenClip with Hold/Press switch
            /// Same as TestStationProtegeZm.
            /// </summary>
            TestStationRenrirenClip,
            /// <summary>
            /// Multigas Clip for 2011 production or later. Supports PIDs and/or IR pump command.
            /// </summary>
            MultiGasClip,
            /// <summary>
            /// Multigas Clip with pump. For 2012 production or later where Canadian gas sensors body is not implemented.
            /// </summary>
            MultiGasClipPump,
            /// <summary>
            /// Multigas Clip where cannot support all pump commands due to static ram conflict with LPC3130.
            /// </summary>
            MultiGasClipSimple,
            /// <summary>
            /// External Pump
            /// </summary>
            ExternalPump,
            /// <summary>
            /// ATTACK 430 Instruments. Uses battery voltage for Battery Status
            /// </summary>
            SingleGasClip430,
            /// <summary>
            /// Ids named only by IrFwImage's third header layout; their values lie outside the
            /// detector range.
            /// </summary>
            IrHssdIrina020 = 0x80,
            IrHssdIrina005 = 0x81,
            IrFlexMaster = 0x82,
            /// <summary>
            /// A firmware image whose header matched no known layout.
            /// </summary>
            NONE = 0xff,
        }

        public static string IdString(Ids id)
        {
            switch (id)
            {
                case Ids.SingleGasClip:
                    return I18N.SingleGasClip;
                case Ids.TestStationSingleGasClip:
                    return I18N.TestStationSingleGasClip;
                case Ids.ProtegeZm:
                    return I18N.ProtegeZm;
                case Ids.TestStationProtegeZm:
                    return I18N.TestStationProtegeZm;
                case Ids.RenrirenClip:
                    return I18N._Clip;
                case Ids.TestStationRenrirenClip:
                    return I18N.TestStationProtegeZm;
                case Ids.MultiGasClip:
                    return I18N.MultiGasClip;
                case Ids.MultiGasClipSimple:
                    return I18N.MultiGasClipSimple;
                case Ids.MultiGasClipPump:
                    return I18N.MultiGasClipPump;
                case Ids.ExternalPump:
                    return I18N.ExternalPump;
                case Ids.SingleGasClip430:
                    return I18N.SingleGasClip;
                default:
                    return  string.Empty;
            }
        }

        public static string IdStringShort(Ids id)
        {
            switch (id)
            {
                case Ids.SingleGasClip:
                    return I18N.SGC;
                case Ids.TestStationSingleGasClip:
                    return I18N.TSSGC;
                case Ids.ProtegeZm:
                    return I18N.ZM;
                case Ids.TestStationProtegeZm:
                    return I18N.TSZM;
                case Ids.RenrirenClip:
                    return I18N.Clip;
                case Ids.TestStationRenrirenClip:
                    return I18N.TSClip;
                case Ids.MultiGasClip:
                    return I18N.MGC;
                case Ids.MultiGasClipPump:
                    return I18N.MGCP;
                case Ids.ExternalPump:
                    return I18N.ExtPump;
                case Ids.SingleGasClip430:
                    return I18N.SGC;
                default:
                    return string.Empty;
            }
        }

        public IdentifyResponse() : base(18) { }

        [SerializationSequence(0, typeof(byte))]
        public byte InstrumentIdUnparsed { get; set; }

        [SerializationSequence(1, typeof(byte))]
        public byte HardwareRevision { get; set; }

        [SerializationSequence(2, typeof(byte))]
        public byte FirmwareRevisionUnParsed { get; set; }

        [SerializationSequence(3, typeof(byte))]
        public byte SensorsPresentUnParsed { get; set; }

        [SerializationSequence(4, typeof(int))]
        public int DateTimeUnParsed { get; set; }

        [SerializationSequence(5, 10, typeof(string))]
        public string SerialNumber { get; set; } = I18N.Empty;

        /// <summary>
        /// An ID byte outside the enum still casts to an Ids value, and the string lookups return
        /// an empty string for it.
        /// </summary>
        public Ids Id => (Ids)InstrumentIdUnparsed;

        public DateTime DateTime
        {
            get
            {
                // The time field counts seconds since 1970-01-01, with no time zone applied.
                var epoch = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                return epoch.AddSeconds(Convert.ToDouble(DateTimeUnParsed));
            }
        }

        public float FirmwareRevision
        {
            get
            {
                // Old Firmwaware revision
                if (FirmwareRevisionUnParsed == 0)
                {
                    return DateTimeUnParsed & 0xffffff;
                }

                if (Id == Ids.TestStationSingleGasClip || Id == Ids.TestStationProtegeZm || Id == Ids.TestStationRenrirenClip)
                {
                    // Test-station units combine two bytes. For example, firmware byte 25 and
                    // sensor byte 3 give 3.25.
                    return FirmwareRevisionUnParsed / 100f + SensorsPresentUnParsed;
                }
                // Tenths of a version. For example, byte 23 gives 2.3.
                return FirmwareRevisionUnParsed / 10.0f;
            }
        }

        public string FirmwareRevisionStr
        {
            get
            {
                // Old Firmwaware revision
                if (FirmwareRevisionUnParsed == 0)
                {
                    return $"0.{DateTimeUnParsed & 0xff}.{((DateTimeUnParsed & 0xff00) >> 8)}.{((DateTimeUnParsed & 0xff0000) >> 16)}";
                }

                if (Id == Ids.TestStationSingleGasClip || Id == Ids.TestStationProtegeZm || Id == Ids.TestStationRenrirenClip)
                {
                    // Uses en-US formatting so the decimal mark is always "."; for example, 3.25
                    // becomes "3.A.25".
                    return FirmwareRevision.ToString(CultureInfo.GetCultureInfo("en-US")).Replace(".", ".A.");
                }
                return (FirmwareRevisionUnParsed / 10.0f).ToString(CultureInfo.GetCultureInfo("en-US"));
            }
        }

        [Flags]
        public enum SensorFlags
        {
            H2S = 0x01,
            CO = 0x02,
            O2 = 0x04,
            LEL = 0x08,
            BAT = 0x10,
            TEMP = 0x20,
        }

        public SensorFlags SensorsPresent => (SensorFlags)SensorsPresentUnParsed;
    }
}
