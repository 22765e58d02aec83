/*
 * Reads a four-byte reply into one unsigned 32-bit Offset field.
 */
using SerializationSequencer.Attributes;

namespace IrCom.Commands.Response
{
    public class FileTellResponse:MultiByteResponse
    {
        public FileTellResponse() : base(4)
        {
        }

        [SerializationSequence(0, typeof(uint))]
        public uint Offset { get; set; }
    }
}
