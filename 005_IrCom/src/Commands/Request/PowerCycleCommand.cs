/*
 * Sends code 0x16 and expects a single-byte reply.
 */
namespace IrCom.Commands.Request
{
    public class PowerCycleCommand : DALRERIXCommand
    {
        public PowerCycleCommand() : base(0x16, new Response.SingleByteResponse())
        {
        }
    }
}
