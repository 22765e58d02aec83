/*
 * A command sent as byte 0xb3 with no payload, answered by one byte.
 */
using IrCom.Commands.Response;

namespace IrCom.Commands.Request
{
    public class ExitIrModeCommand : DALRERIXCommand
    {
        public ExitIrModeCommand() : base(0xb3, new SingleByteResponse())
        { }
    }
}
