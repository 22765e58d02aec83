namespace IrCom.Commands.Request
{
    /// <summary>
    /// Command 0xc5; the payload is the origin byte and the offset as four bytes, least
    /// significant first. The reply is a single ACK byte.
    /// </summary>
    public class FileSeekCommand : DataTransferCommand
    {
        public enum SeekOrigin
        {
            SeekSet = 0,
            SeekCur = 1,
            SeekEnd = 2
        }

        public FileSeekCommand(SeekOrigin origin, int offset) : base(0xc5, 0,
            new byte[] { (byte)origin, (byte)offset, (byte)(offset >> 8), (byte)(offset >> 16), (byte)(offset >> 24) })
        {
        }
    }
}
