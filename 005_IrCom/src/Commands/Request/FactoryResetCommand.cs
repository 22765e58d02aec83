/*
 * Sends command code 0x12 and expects a single-byte reply.
 */
namespace IrCom.Commands.Request
{
    public class FactoryResetCommand : DALRERIXCommand
    {
        public FactoryResetCommand() : base(0x12, new Response.SingleByteResponse())
        {
        }
    }
}
