namespace IrCom
{
    /// <summary>
    /// Messages and names used by IrHost and IrTransfer. IrHost tells errors apart by comparing
    /// IrException.Message with these texts, so each must stay distinct.
    /// </summary>
    public static class AppSettings
    {
        /// <summary>
        /// File name that FDiskExists sends through FDelete. The device answers ACK when its
        /// storage is mounted and ERR when not, and deletes nothing.
        /// </summary>
        public const string MNT_EXISTS_CMD = ":mnt:";

        public static string FAIL_NO_RESPONSE() => "No response from device.";
        public static string ERROR_SEND() => "Failed to send command.";
        public static string EXCEPTION_PORT_READ() => "Failed to read from port.";
        public static string FAIL_G_PARSE() => "Failed to parse response.";
        public static string ERROR_RESULT_FAILURE() => "Device reported a failure.";
        public static string BAD_COMM_DEV() => "Wrong or unsupported device.";
        public static string BEGIN_CONNECT() => "Connecting...";
        public static string IDLE_CMD() => "Idle";
    }
}
