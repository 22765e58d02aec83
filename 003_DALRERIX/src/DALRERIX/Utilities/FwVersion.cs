using System.Globalization;

namespace DALRERIX.Utilities
{
	/// <summary>
	/// A firmware version from a detector ("0.a.b.c" for old firmware, "x.y", or "x.A.yy" on a
	/// test station) or from a firmware image ("V a.b.c" or "Vx.y"), ordered by VersionHex.
	/// </summary>
	public class FwVersion
	{
		readonly int[] _parts;

		FwVersion(int[] parts) { _parts = parts; }

		/// <summary>(major &lt;&lt; 16) | (minor &lt;&lt; 8) | patch; a missing part counts 0.</summary>
		public int VersionHex
		{
			get
			{
				var hex		=0;
				for(var i = 0; i < 3; ++i)
					hex		=(hex << 8) | (i < _parts.Length ? _parts[i] : 0);
				return hex;
			}
		}

		/// <summary>Null when the text is not one of the version formats.</summary>
		public static FwVersion Parse(string text)
		{
			text			=(text ?? string.Empty).Trim();
			if(text.StartsWith("V") || text.StartsWith("v"))
				text		=text.Substring(1).TrimStart();
			var parts		=text.Split('.');
			var hundredths	=false;
			// Old detector firmware: "0." before the three image parts.
			if(parts.Length == 4 && parts[0] == "0")
				parts		=new[] { parts[1], parts[2], parts[3] };
			// Test station: "3.A.25" is 3.25, so "3.A.5" is 3.50.
			else if(parts.Length == 3 && parts[1] == "A")
			{
				parts		=new[] { parts[0], parts[2].Length == 1 ? parts[2] + "0" : parts[2] };
				hundredths	=true;
			}
			if(parts.Length > 3)
				return null;

			var numbers		=new int[parts.Length];
			for(var i = 0; i < parts.Length; ++i)
				if(!int.TryParse(parts[i], NumberStyles.None, CultureInfo.InvariantCulture, out numbers[i])
					|| numbers[i] > (hundredths && i == 1 ? 99 : 255))
					return null;
			return new FwVersion(numbers);
		}

		public override string ToString()
		{
			return string.Join(".", _parts);
		}
	}
}
