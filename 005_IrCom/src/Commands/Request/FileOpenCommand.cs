/*
 * Builds the open command byte as 0xc1 plus the open type: ReadOnly gives 0xc1, Create 0xc2 and
 * Next 0xc3, each answered by one byte.
 */
using IrCom.Commands.Response;

namespace IrCom.Commands.Request
{
    public class FileOpenCommand : DALRERIXCommand
    {
        public enum OpenType
        {
            ReadOnly = 0,
            Create = 1,
            Next = 2
        }

        public FileOpenCommand(OpenType type) : base((byte)(0xc1 + (byte)type), new SingleByteResponse())
        { }
    }
}
