/*
 * Sends code 0x17 and expects a single-byte reply.
 */
namespace IrCom.Commands.Request
{
    public class SuspendCommand : DALRERIXCommand
    {
        public SuspendCommand() : base(0x17, new Response.SingleByteResponse())
        {
        }
    }
}
