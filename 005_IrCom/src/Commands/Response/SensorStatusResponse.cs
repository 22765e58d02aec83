/*
 * Decodes a six-byte sensor status reply made of two 16-bit readings, a byte mixing decimal
 * precision with status bits, and an alarm byte. Readings are raw values reinterpreted as signed
 * and divided by ten to the power of the precision. Each flag property tests bits of its matching
 * byte. Special raw reading values mark over-range, under-range, disabled and warm-up states.
 */
using System;
using SerializationSequencer.Attributes;

namespace IrCom.Commands.Response
{
    public class SensorStatusResponse : MultiByteResponse
    {
        /// <summary>
        /// Flags of the fourth field; bits 6 and 7 describe the sensor kind, and bit 5 (0x20) has
        /// no member.
        /// </summary>
        [Flags]
        public enum AlarmCondition
        {
            NoAlarm = 0x00,
            TwaAlarm = 0x01,
            StelAlarm = 0x02,
            LowAlarm = 0x04,
            HighAlarm = 0x08,
            MultiAlarm = 0x10,
            Mems = 0x40,
            Digital = 0x80
        };

        [Flags]
        public enum SensorStatusFlags{
            /// Bits 0 & 1 of StatusPrecisionUnparsed are the 
            /// number of decimal places used by this instrument
            LastSelfTestFailed = 0x04,
            LastCalibrationFailed = 0x08,
            LastBumpFailed = 0x10,
            CalibrationIsDue = 0x20,
            BumpIsDue = 0x40,
            CalibrationInProgress = 0x80
        };

        /// <summary>
        /// Six bytes: two ushort readings of two bytes each, then two single bytes.
        /// </summary>
        public SensorStatusResponse() : base(6) { }

        [SerializationSequence(0, typeof(ushort))]
        public ushort CurrentReadingUnparsed { get; set; }

        [SerializationSequence(1, typeof(ushort))]
        public ushort PeakReadingUnparsed { get; set; }

        [SerializationSequence(2, typeof(byte))]
        public byte StatusPrecisionUnparsed { get; set; }

        [SerializationSequence(3, typeof(byte))]
        public byte AlarmConditionUnparsed { get; set; }

        /// <summary>
        /// The low two bits, so 0 to 3 decimal places.
        /// </summary>
        public int NumberOfDecimalPlaces => StatusPrecisionUnparsed & 0x03;

        /// <summary>
        /// Raw 0x04D2 (1234) with two decimals gives 12.34, and raw 0xFFF6 is cast to -10, which
        /// with one decimal gives -1.0.
        /// </summary>
        public float CurrentSensorReading => (Int16)CurrentReadingUnparsed / (float)Math.Pow(10, NumberOfDecimalPlaces);

        public float PeakSensorReading => (Int16)PeakReadingUnparsed / (float)Math.Pow(10, NumberOfDecimalPlaces);

        /// <summary>
        /// Masking with 0xFC drops the precision bits. For example, raw 0x26 gives
        /// LastSelfTestFailed and CalibrationIsDue, with two decimals.
        /// </summary>
        public SensorStatusFlags SensorStatus => (SensorStatusFlags)(StatusPrecisionUnparsed & 0xFC);
        public bool SensorStatusFlagIsSet(SensorStatusFlags flag)
        {
            return (SensorStatus & flag) == flag;
        }

        public bool LastSelfTestFailed => SensorStatusFlagIsSet(SensorStatusFlags.LastSelfTestFailed);
        public bool LastCalibrationFailed => SensorStatusFlagIsSet(SensorStatusFlags.LastCalibrationFailed);
        public bool LastBumpFailed => SensorStatusFlagIsSet(SensorStatusFlags.LastBumpFailed);
        public bool CalibrationIsDue => SensorStatusFlagIsSet(SensorStatusFlags.CalibrationIsDue);
        public bool BumpIsDue => SensorStatusFlagIsSet(SensorStatusFlags.BumpIsDue);
        public bool CalibrationIsInProgress => SensorStatusFlagIsSet(SensorStatusFlags.CalibrationInProgress);

        public AlarmCondition AlarmStatus => (AlarmCondition)AlarmConditionUnparsed;

        /// <summary>
        /// True only when every bit of flag is set, so passing NoAlarm (0) returns true for any
        /// alarm byte.
        /// </summary>
        public bool AlarmConditionFlagIsSet(AlarmCondition flag)
        {
            return (AlarmStatus & flag) == flag;
        }

        /// <summary>
        /// Bits 6 (Mems) and 7 (Digital) tell the sensor's kind and do not count toward the alarm
        /// state.
        /// </summary>
        public bool IsInAlarm => (AlarmConditionUnparsed & 0x3f) != 0;
        public bool IsinTwaAlarm => AlarmConditionFlagIsSet(AlarmCondition.TwaAlarm);
        public bool IsinStelAlarm => AlarmConditionFlagIsSet(AlarmCondition.StelAlarm);
        public bool IsinLowAlarm => AlarmConditionFlagIsSet(AlarmCondition.LowAlarm);
        public bool IsinHighAlarm => AlarmConditionFlagIsSet(AlarmCondition.HighAlarm);
        public bool IsinMultiAlarm => AlarmConditionFlagIsSet(AlarmCondition.MultiAlarm);
        public bool IsMems => AlarmConditionFlagIsSet(AlarmCondition.Mems);
        public bool IsDigital => AlarmConditionFlagIsSet(AlarmCondition.Digital);
        /// <summary>
        /// These compare the raw unsigned reading, so precision does not affect them.
        /// CurrentSensorReading still divides these values: 0xffff reads as -1 over ten to the
        /// power of the precision.
        /// </summary>
        public bool IsOverLimit => CurrentReadingUnparsed == 0x7fff;
        public bool IsUnderLimit => CurrentReadingUnparsed == 0xffff;
        public bool IsDisabled => CurrentReadingUnparsed == 0x7ffe;
        public bool IsWarmingUp => CurrentReadingUnparsed == 0x7ffd;
    }
}
