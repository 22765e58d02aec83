/*
 * Converts between hex text and byte arrays. Parsing first replaces several strings from ac.ae
 * with ac.ae.h(), then reads pairs of hex digits. Formatting writes each byte with a format from
 * ac.ae.L() followed by ac.ae.i().
 */
using System;
using System.Text;

namespace IrCom.Utilities
{
    internal static class Converters
    {
        public static byte[] HexStringToBytes(string b)
        { 

            // get rid of any format characters
            b = b.Replace(ac.ae.i(), ac.ae.h());
            b = b.Replace(ac.ae.J(), ac.ae.h());
            b = b.Replace(ac.ae.j(), ac.ae.h());
            b = b.Replace(ac.ae.K(), ac.ae.h());
            b = b.Replace(ac.ae.k(), ac.ae.h());
            b = b.Replace(ac.ae.G(), ac.ae.h());

            // Integer division drops a trailing odd character, so 5 characters give 2 bytes.
            int bytesLen = b.Length / 2;
            var result = new byte[bytesLen];

            try
            {
                for (int i = 0; i < bytesLen; i++)
                {
                    result[i] = Convert.ToByte(b.Substring(i * 2, 2), 16);
                }

            }
            catch (Exception)
            {
                // Any pair that is not valid hex makes the whole result an empty array, not a
                // partial one.
                return new byte[0];
            }
           
            

            return result;
        }


        public static string BytesToHexString(byte[] b)
        {
            if (b == null || b.Length == 0)
                return ac.ae.h();

            // Capacity of three characters per byte.
            var result = new StringBuilder(b.Length * 3);
            
            foreach (var bb in b)
            {
                result.Append(bb.ToString(ac.ae.L()));
                result.Append(ac.ae.i());
            }

            // Removes one final character, after the last byte's appended ac.ae.i().
            result.Remove(result.Length - 1, 1);

            return result.ToString();

        }
    }
}
