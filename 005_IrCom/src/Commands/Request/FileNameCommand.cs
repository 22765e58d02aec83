/*
 * A command sent as byte 0xc0 with no payload, answered by one byte.
 */
using IrCom.Commands.Response;

namespace IrCom.Commands.Request
{
    public class FileNameCommand: DALRERIXCommand
    {
        public FileNameCommand() : base((byte)0xc0, new SingleByteResponse())
        {

        }
    }
}
