namespace IrCom.Commands.Request
{
    /// <summary>
    /// Both constructors use code 0x90, but only the second carries pointer flags and a payload.
    /// </summary>
    public class PutDataCommand : DataTransferCommand
    {

        /**
         * Write EEPROM at target address but do not transfer a
         * payload. 
         */
        public PutDataCommand() : base(0x90, new Response.SingleByteResponse()) { }

        /**
         * Write EEPROM at target address
         *
         * @param flags Pointer options
         * @param payload Payload to transfer
         */
        public PutDataCommand(PointerOptionFlags flags, byte[] payload) :
            base(0x90, flags, payload) { }
    }

    /// <summary>
    /// The payload itself becomes CommandBytes, so CommandCode reads back the payload's first byte.
    /// </summary>
    public class PutDataPayload : DALRERIXCommand
    {
        public PutDataPayload(byte[] payload) : base(payload, new Response.SingleByteResponse()) { }
    }
}
