/*
 * Both classes send the same code 0xB2 with a single-byte reply, so their generated frames are
 * identical.
 */
namespace IrCom.Commands.Request
{
    public class IrModeCommand : DALRERIXCommand
    {
        public IrModeCommand() : base(0xB2, new Response.SingleByteResponse())
        {
        }
    }

    public class IrKeepAliveCommand : DALRERIXCommand
    {
        public IrKeepAliveCommand() : base(0xB2, new Response.SingleByteResponse())
        {
        }
    }
}
