/*
 * A command sent as byte 0xc6 with no payload, answered by one byte.
 */
using IrCom.Commands.Response;

namespace IrCom.Commands.Request
{
    public class FileDeleteCommand : DALRERIXCommand
    {
        public FileDeleteCommand() : base(0xc6, new SingleByteResponse())
        {
        }
    }
}
