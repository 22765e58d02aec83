using IrCom.Utilities;
using SerializationSequencer;
using SerializationSequencer.Attributes;
using System;

namespace IrCom.Commands.Request
{
    /**
     * Describes the base command class.
     * 
     * Use other command class to seralize the command object for each command
     *
     * Note: there are no position labels for each command. Different commands will
     * represent these payload data types.
     */
    public abstract class DALRERIXCommand : ICommand
    {
        private byte[] commandBytes;
        private byte[] generatedBytes;
        private DALRERIXCommand commandPayload;
        private IResponse response;

        /// <summary>
        /// Every frame is checked with CRCChecksum. The constructors have already called Generate,
        /// so a subclass that swaps Checksum must call Generate again.
        /// </summary>
        private IChecksum checksum = new CRCChecksum();

        /**
         * Create a new byte-length command
         * 
         * @param commandCode Index of the command.
         * @param response Response object
         */
        public DALRERIXCommand(byte commandCode, IResponse response)
        {
            CommandCode = commandCode;
            Response = response;
            // Generate runs inside the constructor, so GeneratedBytes is ready once the object
            // exists. Changing CommandCode or CommandBytes afterwards needs another Generate call.
            Generate();
        }

        /**
         * Create a complex command with a byte array payload
         * 
         * @param commandBytes Value of the byte array payload
         * @param response Response object
         */
        public DALRERIXCommand(byte[] commandBytes, IResponse response)
        {
            CommandBytes = commandBytes;
            Response = response;
            Generate();
        }

        /**
         * Create a complex command with a command payload
         * 
         * @param commandCode Index of the command.
         * @param response Response object.
         * @param payload Command payload.
         */
        public DALRERIXCommand(byte commandCode, IResponse response, DALRERIXCommand payload)
        {
            CommandCode = commandCode;
            Response = response;
            CommandPayload = payload;
            Generate();
        }

        public IResponse Response { get => response; set => response = value; }

        /// <summary>
        /// The getter indexes commandBytes, so it throws if CommandBytes was set to null or to an
        /// empty array. The setter replaces the whole array with one byte.
        /// </summary>
        public byte CommandCode { get => commandBytes[0]; set => commandBytes = new byte[] { value }; }
        [SerializationSequence(0, 1, typeof(byte[]), true, "Length")]
        public byte[] CommandBytes { get => commandBytes; set => commandBytes = value; }
        public DALRERIXCommand CommandPayload { get => commandPayload; set => commandPayload = value; }
        protected IChecksum Checksum { get => checksum; set => checksum = value; }
        public byte[] GeneratedBytes { get => generatedBytes; }

        /**
         * Binarize the 'Serialization' attribute(s) to bytes
         * 
         * @return Binarized byte array
         */
        public virtual byte[] Generate()
        {
            var sequencer = new ByteSequencer();
            byte[] bytes = sequencer.Serialize(this);
            // GeneratedBytes holds the serialized bytes with their checksum added.
            generatedBytes = Checksum.AppendChecksum(bytes);
            return GeneratedBytes;
        }

        /**
         * Parse response bytes transformed from the device into
         * readable values 
         * 
         * @param responseBytes Byte response to be parsed.
         */
        public void Parse(byte[] responseBytes)
        {
            // A null reply, or one that fails checksum validation, is dropped without an error and
            // Response is left unparsed. Callers must check the response state themselves.
            if(responseBytes != null && Checksum.ValidateChecksum(responseBytes))
            {
                // Validation happens before stripping, so Response.Parse receives only the payload
                // bytes.
                var target = Checksum.StripChecksum(responseBytes);
                Response.Parse(target);
            }
        }
    }
}
