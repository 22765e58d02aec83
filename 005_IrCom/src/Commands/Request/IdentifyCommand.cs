/*
 * Sends code 0xA0 and parses its reply with IdentifyResponse.
 */
namespace IrCom.Commands.Request
{
    public class IdentifyCommand : DALRERIXCommand
    {
        public IdentifyCommand() : base(0xA0, new Response.IdentifyResponse())
        {
        }
    }
}
