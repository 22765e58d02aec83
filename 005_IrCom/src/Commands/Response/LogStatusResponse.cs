/*
 * Holds a four-byte reply whose single field is the log size as an unsigned 32-bit value.
 */
using SerializationSequencer.Attributes;

namespace IrCom.Commands.Response
{
    public class LogStatusResponse : MultiByteResponse
    {
        public LogStatusResponse() : base(4) { }

        [SerializationSequence(0, typeof(uint))]
        public uint LogSizeBytes { get; set; }
    }
}
