/*
 * Computes a 16-bit CRC over a byte array and adds, checks or removes it as the last two bytes of
 * a frame. AppendChecksum and ValidateChecksum both go through CalculateChecksumBytes, so the
 * low-then-high byte order is fixed in one place.
 */
using System;

namespace IrCom.Utilities
{
    /// <summary>
    /// CRC-16/CCITT-FALSE (polynomial 0x1021, initial value 0xffff) over the frame, appended low
    /// byte first.
    /// </summary>
    public class CRCChecksum : IChecksum
    {
        public ushort CalculateChecksum(byte[] source)
        {
            ushort crc = 0xffff;
            foreach (var b in source)
            {
                // Each byte is XORed into the high half, then eight shifts run from the top bit
                // down, XORing in the polynomial whenever a set bit falls out.
                crc ^= (ushort)(b << 8);
                for (int i = 0; i < 8; i++)
                {
                    crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
                }
            }
            return crc;
        }

        public byte[] CalculateChecksumBytes(byte[] source)
        {
            ushort crc = CalculateChecksum(source);
            // For example, a CRC of 0x29B1 becomes { 0xB1, 0x29 }.
            return new byte[] { (byte)crc, (byte)(crc >> 8) };
        }

        public byte[] AppendChecksum(byte[] source)
        {
            var result = new byte[source.Length + 2];
            Array.Copy(source, result, source.Length);
            Array.Copy(CalculateChecksumBytes(source), 0, result, source.Length, 2);
            return result;
        }

        /// <summary>
        /// A frame shorter than one byte plus the checksum is not valid.
        /// </summary>
        public bool ValidateChecksum(byte[] data)
        {
            if (data == null || data.Length < 3)
                return false;
            // Recomputes the CRC over everything but the last two bytes and compares it byte by
            // byte with the trailing pair.
            var crc = CalculateChecksumBytes(StripChecksum(data));
            return crc[0] == data[data.Length - 2] && crc[1] == data[data.Length - 1];
        }

        public byte[] StripChecksum(byte[] data)
        {
            // A null array, or one shorter than two bytes, throws here, which is why
            // ValidateChecksum checks the length before calling.
            var result = new byte[data.Length - 2];
            Array.Copy(data, result, result.Length);
            return result;
        }
    }
}
