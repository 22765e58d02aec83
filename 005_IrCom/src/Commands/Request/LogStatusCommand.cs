/*
 * Sends code 0xA1 and parses its reply with LogStatusResponse.
 */
namespace IrCom.Commands.Request
{
    public class LogStatusCommand : DALRERIXCommand
    {
        public LogStatusCommand() : base(0xA1, new Response.LogStatusResponse())
        {
        }
    }
}
