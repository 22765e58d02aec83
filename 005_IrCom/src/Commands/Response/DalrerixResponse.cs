/*
 * Base for the reply types. Parse stores the raw bytes and their length, then ByteSequencer fills
 * the subclass properties marked with SerializationSequence. Callers can then compare the received
 * length with the size each subclass constructor fixes, and test for a lone NAK or ERR byte.
 */
using System;
using SerializationSequencer;

namespace IrCom.Commands.Response
{
    public abstract class DalrerixResponse : IResponse
    {
        protected const byte ACK = 0xb5;
        protected const byte NAK = 0xb6;
        protected const byte ERR = 0xb7;

        /// <summary>
        /// Set once by the subclass constructor, for example 1 for SingleByteResponse and 6 for
        /// SensorStatusResponse, and compared by ResponseSizeMatch.
        /// </summary>
        private readonly int expectedResponseSize;

        protected DalrerixResponse(int expectedResponseSize)
        {
            this.expectedResponseSize = expectedResponseSize;
        }

        public byte[] ResponseData { get; set; }

        public int ActualResponseSize { get; set; }

        public bool ResponseIsCorrupted()
        {
            // A NAK is recognised only as a lone byte. A longer reply that happens to start with
            // 0xb6 counts as data, and an empty one is neither.
            return ActualResponseSize == 1 && ResponseData?[0] == NAK;
        }

        public bool ResponseIsError()
        {
            return ActualResponseSize == 1 && ResponseData?[0] == ERR;
        }

        /// <summary>
        /// Deserialization errors are swallowed. A reply too short for the typed fields, such as a
        /// lone NAK to a six-byte request, may leave those fields unset, while ResponseData and
        /// ActualResponseSize still describe it.
        /// </summary>
        public virtual void Parse(byte[] response)
        {
            // A null reply sets the size to zero but keeps any earlier ResponseData, so the NAK
            // and ERR checks both return false.
            if (response != null)
            {
                ResponseData = response;
                ActualResponseSize = response.Length;

                try
                {
                    var seq = new ByteSequencer();
                    seq.DeSerialize(response, this);
                }
                catch (Exception) { }
            }
            else ActualResponseSize = 0;
        }

        public byte[] ResponseBytes()
        {
            return ResponseData;
        }

        public int ExpectedResponseSize()
        {
            return expectedResponseSize;
        }

        public bool ResponseSizeMatch()
        {
            return expectedResponseSize == ActualResponseSize;
        }
    }
}
