/*
 * Two single-byte-reply commands with codes 0x18 and 0x19.
 */
namespace IrCom.Commands.Request
{
    public class SilentModeOffCommand : DALRERIXCommand
    {
        public SilentModeOffCommand() : base(0x18, new Response.SingleByteResponse())
        {
        }
    }

    public class SilentModeOnCommand : DALRERIXCommand
    {
        public SilentModeOnCommand() : base(0x19, new Response.SingleByteResponse())
        {
        }
    }
}
