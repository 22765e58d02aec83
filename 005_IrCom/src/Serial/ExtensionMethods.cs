/*
 * Converts a stopwatch's elapsed ticks to microseconds: 150 ticks at 10,000,000 ticks per second
 * give 15. A null stopwatch throws ArgumentException.
 */
using System;
using System.Diagnostics;

namespace IrCom.Serial
{
    public static class ExtensionMethods
    {
        public static double ElapsedMicroseconds(this Stopwatch sw)
        {
            if (sw != null)
            {
                return 1000.0 * 1000.0 * sw.ElapsedTicks / Stopwatch.Frequency;
            }
            throw new ArgumentException(I18N.SwDidntInitNull);
        }
    }
}
