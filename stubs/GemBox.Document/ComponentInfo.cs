// Stand-in for GemBox.Document (commercial, not served): ComponentInfo. The key is stored, never checked.
namespace GemBox.Document
{
	public static class ComponentInfo
	{
		static string _licenseKey;

		public static void SetLicense(string serialKey)
		{
			_licenseKey		=serialKey;
		}
	}
}
