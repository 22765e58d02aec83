/*
 * One-byte reply; the firmware upgrade succeeds exactly when that byte is ACK.
 */
namespace IrCom.Commands.Response
{
    public class UpgradeFirmwareResponse : SingleByteResponse
    {
        public bool FirmwareUpgradeSuccessful()
        {
            return ResponseIsSuccessful();
        }
    }
}
