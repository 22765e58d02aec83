/*
 * One-byte reply that counts as success only when the byte equals ACK; NAK, ERR or anything else
 * does not.
 */
using SerializationSequencer.Attributes;

namespace IrCom.Commands.Response
{
    public class SingleByteResponse : DalrerixResponse
    {
        public SingleByteResponse() : base(1) { }

        [SerializationSequence(0, typeof(byte))]
        public byte SingleByte { get; set; }

        public bool ResponseIsSuccessful()
        {
            return SingleByte == ACK;
        }
    }
}
