using System;
using System.Linq;

namespace IrCom.Commands
{
    /// <summary>
    /// Generate builds the frame to send. Parse takes the raw reply, and DALRERIXCommand ignores
    /// replies that fail checksum validation.
    /// </summary>
    public interface ICommand
    {
        /**
         * Serialize all command attributes and fields into bytes for
         * transmission.
         *
         * @return An array of bytes to be transmitted.
         */
        byte[] Generate();

        /**
         * Convert response bytes transmited from the device
         * into readable response values.
         *
         * @param responseBytes The response byte array transmitted from
         * the device.
         */
        void Parse(byte[] responseBytes);
    }
}
