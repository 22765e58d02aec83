/*
 * Sends code 0x15 and expects a single-byte reply.
 */
namespace IrCom.Commands.Request
{
    public class PowerUpCommand : DALRERIXCommand
    {
        public PowerUpCommand() : base(0x15, new Response.SingleByteResponse())
        {
        }
    }
}
