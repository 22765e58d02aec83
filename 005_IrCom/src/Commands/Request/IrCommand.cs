/*
 * Two single-byte-reply commands that differ only in their code byte, 0xBF and 0x1A.
 */
namespace IrCom.Commands.Request
{
    public class FactoryIrModeCommand : DALRERIXCommand
    {
        public FactoryIrModeCommand(): base(0xBF, new Response.SingleByteResponse())
        {
        }
    }

    public class NewFactoryIrModeCommand : DALRERIXCommand
    {
        public NewFactoryIrModeCommand(): base(0x1A, new Response.SingleByteResponse())
        {
        }
    }
}
