/*
 * Sends a packet size followed by a 24-bit address, most significant byte first, under code 0x70.
 */
namespace IrCom.Commands.Request
{
    public class SetTransferParamsCommand : DataTransferCommand
    {
        /// <summary>
        /// Address 0x123456 gives 12 34 56, and any bits above bit 23 are dropped.
        /// </summary>
        public SetTransferParamsCommand(byte packetSizeBytes, uint address) :
            base(0x70, 0, new byte[] { packetSizeBytes, (byte)(address >> 16), (byte)(address >> 8), (byte)address })
        {

        }
    }
}
