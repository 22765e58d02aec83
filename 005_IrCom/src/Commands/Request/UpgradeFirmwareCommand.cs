/*
 * Sends code 0x11 and parses its reply with UpgradeFirmwareResponse.
 */
namespace IrCom.Commands.Request
{
    public class UpgradeFirmwareCommand : DALRERIXCommand
    {
        public UpgradeFirmwareCommand() : 
            base(0x11, new Response.UpgradeFirmwareResponse())
        { }
    }
}
