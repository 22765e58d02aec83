namespace IrCom.Commands.Request
{
    /// <summary>
    /// Read EEPROM at target address.
    /// 
    /// returns 32 bytes starting at address EEPROM_PTR and increments the pointer
    /// </summary>
    public class GetDataCommand : DataTransferCommand
    {
        /// <summary>
        /// responseSize defaults to the 32 bytes one read returns. flags go to DataTransferCommand
        /// unchanged.
        /// </summary>
        public GetDataCommand(int responseSize = 32, PointerOptionFlags flags = 0) : 
            base(0x80, flags, new Response.MultiByteResponse(responseSize)) { }
    }
}
