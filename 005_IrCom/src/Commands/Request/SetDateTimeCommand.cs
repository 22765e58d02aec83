/*
 * Sends a seconds-since-Unix-epoch count as four bytes, lowest first, under code 0x71 with no
 * pointer flags.
 */
using System;

namespace IrCom.Commands.Request
{
    public class SetDateTimeCommand : DataTransferCommand
    {
        /// <summary>
        /// Little-endian split: 0x01020304 becomes 04 03 02 01.
        /// </summary>
        public SetDateTimeCommand(uint seconds) : base(0x71, 0,
            new byte[] { (byte)seconds, (byte)(seconds >> 8), (byte)(seconds >> 16), (byte)(seconds >> 24) })
        {
        }

        /// <summary>
        /// The Convert.ToInt64 call rounds the total seconds, and the cast to uint keeps only the
        /// low 32 bits.
        /// </summary>
        public SetDateTimeCommand(DateTime dt) : this((uint)Convert.ToInt64((dt - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds)) { }
    }
}
