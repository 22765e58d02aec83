// Stand-in for the real detector: the frame checksum, CRC-16/CCITT-FALSE (poly 0x1021, init
// 0xFFFF) appended low byte first, as the host's CRCChecksum does.
namespace Detector
{
    internal static class Crc
    {
        public static ushort Compute(byte[] data, int count)
        {
            ushort crc = 0xFFFF;
            for (int i = 0; i < count; i++)
            {
                crc ^= (ushort)(data[i] << 8);
                for (int b = 0; b < 8; b++)
                    crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
            }
            return crc;
        }

        public static byte[] Append(byte[] data)
        {
            var frame = new byte[data.Length + 2];
            data.CopyTo(frame, 0);
            var crc = Compute(data, data.Length);
            frame[data.Length] = (byte)crc;
            frame[data.Length + 1] = (byte)(crc >> 8);
            return frame;
        }

        public static bool Valid(byte[] frame)
        {
            if (frame.Length < 3) return false;
            var crc = Compute(frame, frame.Length - 2);
            return frame[frame.Length - 2] == (byte)crc && frame[frame.Length - 1] == (byte)(crc >> 8);
        }
    }
}
