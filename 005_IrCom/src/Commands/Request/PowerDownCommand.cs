/*
 * Sends code 0x14 and expects a single-byte reply.
 */
namespace IrCom.Commands.Request
{
    public class PowerDownCommand : DALRERIXCommand
    {
        public PowerDownCommand() : base(0x14, new Response.SingleByteResponse())
        {
        }
    }
}
