/*
 * Command byte 0xc4 with no payload, answered by a four-byte FileTellResponse.
 */
using IrCom.Commands.Response;

namespace IrCom.Commands.Request
{
    public class FileTellCommand: DALRERIXCommand
    {
        public FileTellCommand() : base(0xc4, new FileTellResponse())
        {

        }
    }
}
