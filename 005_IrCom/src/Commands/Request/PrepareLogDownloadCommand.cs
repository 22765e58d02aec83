/*
 * Builds a command whose code byte combines 0x60 with the chosen log type.
 */
namespace IrCom.Commands.Request
{
    public class PrepareLogDownloadCommand : DALRERIXCommand
    {
        public enum LogType
        {
            EventLog,
            FullLog,
            LastLog,
            FixedSizeLog,
            BumpLog,
            CalLog
        }

        /// <summary>
        /// The enum value fills the low bits of 0x60, so EventLog gives 0x60 and CalLog (5) gives
        /// 0x65.
        /// </summary>
        public PrepareLogDownloadCommand(LogType type) :
            base((byte)(0x60 | (byte)type), new Response.SingleByteResponse())
        {

        }
    }
}
