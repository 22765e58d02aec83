// Stand-in for the real detector: the logs it serves. MGC-family logs use the record layouts the
// LogParser reads (event and bump 18 bytes, calibration 32 bytes, data-log stream); an SGC unit
// keeps 9-byte event records.
using System;
using System.Collections.Generic;
using System.IO;

namespace Detector
{
    internal class Logs
    {
        public const int SgcEventCount = 3;

        private readonly Device device;
        private readonly List<byte[]> events = new List<byte[]>();
        private readonly List<byte[]> bumps = new List<byte[]>();
        private readonly List<byte[]> calibrations = new List<byte[]>();
        private readonly List<byte[]> sessions = new List<byte[]>();

        public Logs(Device device)
        {
            this.device = device;
            uint t = device.Now - 2 * 86400;
            if (device.IsSgc)
            {
                // SGC event: life remaining at the start (uint32 s), duration (uint16 s), peak
                // (uint16), kind (1 low alarm, 2 high alarm, 0x80 bump test).
                uint life = 2u * 365 * 24 * 3600;
                for (int i = 0; i < SgcEventCount; i++)
                {
                    var r = new MemoryStream();
                    Write(r, life + (uint)(SgcEventCount - i) * 3600, (ushort)(30 + 10 * i), (ushort)(15 + 20 * i), (byte)(i == 0 ? 0x80 : i));
                    events.Add(r.ToArray());
                }
                return;
            }
            events.Add(Record(t, 90, Slot(0xC1, 253), Slot(0x01, 0), Slot(0x01, 209), Slot(0x01, 0)));
            events.Add(Record(t + 3600, 45, Slot(0x01, 0), Slot(0xC0, 150), Slot(0x01, 208), Slot(0x01, 0)));
            ushort bumpFlags = 0x8000;
            for (int k = 0; k < 4; k++)
                if (!device.HasSensor(k)) bumpFlags |= (ushort)(3 << (2 * k));
            bumps.Add(Record(t + 7200, bumpFlags, Slot(0x01, 251), Slot(0x01, 498), Slot(0x01, 180), Slot(0x01, 0)));
            AddCalibration(device.Sensors & 0x0F, t + 9000);
            sessions.Add(Session(t));
            sessions.Add(Session(t + 86400));
        }

        private static void Write(Stream s, params object[] fields)
        {
            foreach (var f in fields)
            {
                byte[] b = f is byte x ? new[] { x } : f is ushort u ? BitConverter.GetBytes(u)
                    : f is short h ? BitConverter.GetBytes(h) : f is uint w ? BitConverter.GetBytes(w) : (byte[])f;
                s.Write(b, 0, b.Length);
            }
        }

        private static byte[] Slot(byte status, short peak)
        {
            var s = new MemoryStream();
            Write(s, status, peak);
            return s.ToArray();
        }

        private static byte[] Record(uint time, ushort word, params byte[][] slots)
        {
            var s = new MemoryStream();
            Write(s, time, word);
            foreach (var slot in slots) Write(s, slot);
            return s.ToArray();
        }

        /// <summary>
        /// A calibration record: per gas the span concentration (from the gas block), zero,
        /// sensitivity and tau with Pass, or Not Calibrated for gases not in the mask.
        /// </summary>
        public void AddCalibration(int mask, uint time = 0)
        {
            var s = new MemoryStream();
            Write(s, time == 0 ? device.Now : time);
            for (int g = 0; g < 4; g++)
            {
                if ((mask & (1 << g)) != 0 && device.HasSensor(g))
                    Write(s, device.SpanGas(g), (ushort)(g == 2 ? 0 : 1000), (ushort)(400 + 50 * g), (byte)20);
                else
                    Write(s, (ushort)0, (ushort)0, (ushort)0, (byte)0xC0);
            }
            calibrations.Add(s.ToArray());
        }

        /// <summary>One switched-on period of the data log, starting with a sync marker.</summary>
        private static byte[] Session(uint start)
        {
            var s = new MemoryStream();
            Write(s, new byte[] { 0xFF, 0xA5, 0xA5, 0xFF, 0x14 }, start);
            Write(s, new byte[] { 0x20, 0x01, 0x20, 0x00, 0x00 });
            Write(s, new byte[] { 0x21, 0x00, 0x00, 0xB4, 0x00, 0x01, 0x00, 0xE8, 0x03, 0xF4, 0x01, 0x1E, 0x00, 0x00, 0x00, 0x64, 0x00, 0x96, 0x00, 0x0A, 0x00, 0x32, 0x00, 0x08, 0x00, 0x0F, 0x00 });
            Write(s, new byte[] { 0x22, 0x00, 0x00, 0xB4, 0x00, 0x01, 0x00, 0x84, 0x03, 0x90, 0x01, 0x1E, 0x00, 0x00, 0x00, 0x5E, 0x01, 0xD0, 0x07, 0xFA, 0x00, 0xD0, 0x07, 0x08, 0x00, 0x0F, 0x00 });
            Write(s, new byte[] { 0x23, 0x00, 0x00, 0xB4, 0x00, 0x01, 0x00, 0x00, 0x00, 0x2C, 0x01, 0x1E, 0x00, 0x00, 0x00, 0xC3, 0x00, 0xEB, 0x00 });
            Write(s, new byte[] { 0x24, 0x00, 0x00, 0xB4, 0x00, 0x01, 0x00, 0x00, 0x00, 0xFA, 0x00, 0x1E, 0x00, 0x00, 0x00, 0x64, 0x00, 0xC8, 0x00 });
            Write(s, new byte[] { 0x40, 0x00, 0x41, 0x01, 0, 0, 0, 0, 0, 0, 0x42, 0x01, 0, 0, 0, 0, 0, 0, 0x43, 0x01, 0xD1, 0x00, 0x44, 0x01, 0, 0, 0x45, 0x03, 0x74, 0x0E, 0x46, 0x00, 0x16, 0x00 });
            Write(s, new byte[] { 0x30, 0xC5, 0x00, 0x00, 0x10 });                    // Power On, +1 s
            for (int i = 0; i < 5; i++)
                Write(s, new byte[] { 0x43, 0x01, (byte)(0xD1 - i % 2), 0x00, 0x11, 0x0A });  // O2 reading, +10 s
            return s.ToArray();
        }

        private static byte[] Join(IEnumerable<byte[]> parts, bool endMarker = false)
        {
            var s = new MemoryStream();
            foreach (var p in parts) s.Write(p, 0, p.Length);
            if (endMarker) Write(s, new byte[] { 0xFF, 0xFF, 0xFF, 0xFF });
            return s.ToArray();
        }

        /// <summary>
        /// The log prepared by 6t: 0 event, 1 full data log, 2 last data-log session, 3 fixed-size
        /// data log (the last session), 4 bump, 5 calibration.
        /// </summary>
        public byte[] Get(int type)
        {
            switch (type)
            {
                case 0: return Join(events);
                case 1: return sessions.Count == 0 ? new byte[0] : Join(sessions, true);
                case 2:
                case 3: return sessions.Count == 0 ? new byte[0] : Join(new[] { sessions[sessions.Count - 1] }, true);
                case 4: return Join(bumps);
                case 5: return Join(calibrations);
            }
            return new byte[0];
        }
    }
}
