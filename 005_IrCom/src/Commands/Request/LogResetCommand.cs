/*
 * Sends code 0x13 and expects a single-byte reply.
 */
namespace IrCom.Commands.Request
{
    public class LogResetCommand : DALRERIXCommand
    {
        public LogResetCommand() : base(0x13, new Response.SingleByteResponse())
        {
        }
    }
}
