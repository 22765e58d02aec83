/*
 * Sends code 0x10 and expects a single-byte reply.
 */
namespace IrCom.Commands.Request
{
    public class PrepareUpgradeCommand : DALRERIXCommand
    {
        public PrepareUpgradeCommand() : base(0x10, new Response.SingleByteResponse())
        {
        }
    }
}
