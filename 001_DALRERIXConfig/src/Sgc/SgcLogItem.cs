using System;

namespace DALRERIX.Config.Sgc
{
    /// <summary>
    /// One 9-byte record of a single-gas clip's event log: the life remaining when the event began
    /// (uint, seconds), its duration (ushort, seconds), the peak reading (ushort) and the kind (bit 7
    /// a bump test, low bits 1 low alarm, 2 high alarm). The detector counts its life down, so the
    /// start time is now less the life used since the event began.
    /// </summary>
    public class SgcLogItem
    {
        public const int RecordSize = 9;

        public DateTime AlarmStart { get; private set; }
        public ushort DurationSec { get; private set; }
        public ushort Peak { get; private set; }
        public byte Kind { get; private set; }

        /// <summary>
        /// The record at offset; null for an empty slot (all bits set or no life recorded).
        /// </summary>
        public static SgcLogItem Parse(DateTime now, uint lifeRemainingSec, byte[] log, int offset)
        {
            uint life = BitConverter.ToUInt32(log, offset);
            if (life == 0 || life == uint.MaxValue)
                return null;
            return new SgcLogItem
            {
                AlarmStart = now.AddSeconds(-((double)life - lifeRemainingSec)),
                DurationSec = BitConverter.ToUInt16(log, offset + 4),
                Peak = BitConverter.ToUInt16(log, offset + 6),
                Kind = log[offset + 8]
            };
        }

        /// <summary>
        /// A CSV row: Event Date, Event Time, Bump Test, Duration(s), Sensor Reading, Alarm.
        /// </summary>
        public override string ToString()
        {
            string alarm = (Kind & 0x03) == 2 ? "High" : (Kind & 0x03) == 1 ? "Low" : "";
            return String.Format("{0:yyyy/MM/dd},{0:HH:mm:ss},{1},{2},{3},{4}", AlarmStart,
                (Kind & 0x80) != 0 ? "Yes" : "No", DurationSec, Peak, alarm);
        }
    }
}
