namespace IrCom.Utilities
{
    /// <summary>
    /// DALRERIXCommand calls ValidateChecksum first and strips only after it passes.
    /// </summary>
    public interface IChecksum
    {
        ushort CalculateChecksum(byte[] source);

        byte[] CalculateChecksumBytes(byte[] source);

        byte[] AppendChecksum(byte[] soruce);

        bool ValidateChecksum(byte[] data);

        byte[] StripChecksum(byte[] data);
    }
}
