/*
 * Describes one memory transfer for IrTransfer: an address, a length and a direction. A length
 * alone means Receive; a byte array means Transmit.
 */
namespace IrCom
{
    public class IrMem
    {
        public uint Address { get; set; }
        public byte[] Bytes { get; set; }
        public uint Length { get; set; }
        public Direction MemDirection { get; set; }

        public enum Direction
        {
            Transmit,
            Receive
        }

        public IrMem(uint address, uint length)
        {
            Address = address;
            Length = length;
            MemDirection = Direction.Receive;
        }

        public IrMem(uint address, byte[] data)
        {
            Address = address;
            Bytes = data;
            // Taken from data, so a null array throws here.
            Length = (uint)Bytes.Length;
            MemDirection = Direction.Transmit;
        }
    }
}
