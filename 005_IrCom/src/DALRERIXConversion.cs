using IrCom.Utilities;

namespace IrCom
{
    /// <summary>
    /// IrSerial's name for the hex helper in Converters.
    /// </summary>
    internal static class DALRERIXConversion
    {
        public static string BytesToHex(byte[] b) => Converters.BytesToHexString(b);
    }
}
