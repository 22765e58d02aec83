// Stand-in for the licence decoder, which is not in the tree: it always refuses (option byte 0,
// "not valid for this PC"), so every licence gate stays shut.
namespace DALRERIX.Utilities
{
	public static class ModeCheck
	{
		/// <summary>
		/// Gives the options of a 32-byte key for a fingerprint: [0] option bits (0 = refused),
		/// [1] year - 2000, [2] month, [3] day of the last valid day.
		/// </summary>
		public static byte[] ModeRetrieveConfig(byte[] cipher, byte[] fingerPrint)
		{
			return new byte[4];
		}
	}
}
