/*
 * Holds a table of UTF-8 strings packed back to back in one byte array and hands each out through
 * a static accessor. The static constructor runs before any member is touched and reverses the
 * byte encoding in place. Each accessor checks its cache slot and, on a miss, calls DecodeString
 * with a fixed offset and length. DecodeString turns that slice into a string and stores it, so
 * later calls return the cached value. The slices are contiguous: each offset equals the previous
 * offset plus its length.
 */
using System.Text;
using System.Runtime.InteropServices;

namespace ac
{
[StructLayout(LayoutKind.Auto,CharSet=CharSet.Auto)]
class ae {

	/// <summary>
	/// After the static constructor finishes, this holds the plain UTF-8 bytes, overwritten in
	/// place.
	/// </summary>
	internal static byte[] encodedStrings;
	/// <summary>
	/// Cache with one slot per accessor, 57 in all; a null slot means the string has not been
	/// decoded yet.
	/// </summary>
	internal static string[] decodedStrings;

	/// <summary>
	/// Reads length bytes from offset, so the range must lie inside encodedStrings or GetString
	/// throws. The result is stored at index before it is returned.
	/// </summary>
	static string DecodeString(int index, int offset, int length) {
		// Each call decodes a fresh string; two threads calling the same accessor at once may both
		// decode and store equal values.
		string value = System.Text.Encoding.UTF8.GetString(encodedStrings, offset, length);
		decodedStrings[index] = value;
		return value;
	}
	/// <summary>
	/// Accessor names alternate upper and lower case per letter, so A maps to slot 0, a to slot 1,
	/// B to slot 2, and so on.
	/// </summary>
	public static string A() { string value = decodedStrings[0]; return value == null ? DecodeString(0, 0, 3) : value; }
	/// <summary>
	/// This slice starts at 3, right after A's three bytes, and runs to byte 31.
	/// </summary>
	public static string a() { string value = decodedStrings[1]; return value == null ? DecodeString(1, 3, 29) : value; }
	public static string B() { string value = decodedStrings[2]; return value == null ? DecodeString(2, 32, 5) : value; }
	public static string b() { string value = decodedStrings[3]; return value == null ? DecodeString(3, 37, 14) : value; }
	public static string C() { string value = decodedStrings[4]; return value == null ? DecodeString(4, 51, 3) : value; }
	public static string c() { string value = decodedStrings[5]; return value == null ? DecodeString(5, 54, 11) : value; }
	public static string D() { string value = decodedStrings[6]; return value == null ? DecodeString(6, 65, 7) : value; }
	public static string d() { string value = decodedStrings[7]; return value == null ? DecodeString(7, 72, 8) : value; }
	public static string E() { string value = decodedStrings[8]; return value == null ? DecodeString(8, 80, 22) : value; }
	public static string e() { string value = decodedStrings[9]; return value == null ? DecodeString(9, 102, 50) : value; }
	public static string F() { string value = decodedStrings[10]; return value == null ? DecodeString(10, 152, 49) : value; }
	public static string f() { string value = decodedStrings[11]; return value == null ? DecodeString(11, 201, 63) : value; }
	/// <summary>
	/// This one-byte slice sits at 264, just past f's 201 + 63.
	/// </summary>
	public static string G() { string value = decodedStrings[12]; return value == null ? DecodeString(12, 264, 1) : value; }
	public static string g() { string value = decodedStrings[13]; return value == null ? DecodeString(13, 265, 16) : value; }
	public static string H() { string value = decodedStrings[14]; return value == null ? DecodeString(14, 281, 10) : value; }
	/// <summary>
	/// A zero-length slice yields an empty string, which is not null, so it is cached after the
	/// first call. The next accessor starts at the same offset, 291.
	/// </summary>
	public static string h() { string value = decodedStrings[15]; return value == null ? DecodeString(15, 291, 0) : value; }
	public static string I() { string value = decodedStrings[16]; return value == null ? DecodeString(16, 291, 30) : value; }
	public static string i() { string value = decodedStrings[17]; return value == null ? DecodeString(17, 321, 1) : value; }
	public static string J() { string value = decodedStrings[18]; return value == null ? DecodeString(18, 322, 1) : value; }
	public static string j() { string value = decodedStrings[19]; return value == null ? DecodeString(19, 323, 2) : value; }
	public static string K() { string value = decodedStrings[20]; return value == null ? DecodeString(20, 325, 1) : value; }
	public static string k() { string value = decodedStrings[21]; return value == null ? DecodeString(21, 326, 1) : value; }
	public static string L() { string value = decodedStrings[22]; return value == null ? DecodeString(22, 327, 3) : value; }
	public static string l() { string value = decodedStrings[23]; return value == null ? DecodeString(23, 330, 3) : value; }
	public static string M() { string value = decodedStrings[24]; return value == null ? DecodeString(24, 333, 3) : value; }
	public static string m() { string value = decodedStrings[25]; return value == null ? DecodeString(25, 336, 28) : value; }
	public static string N() { string value = decodedStrings[26]; return value == null ? DecodeString(26, 364, 23) : value; }
	public static string n() { string value = decodedStrings[27]; return value == null ? DecodeString(27, 387, 12) : value; }
	public static string O() { string value = decodedStrings[28]; return value == null ? DecodeString(28, 399, 4) : value; }
	public static string o() { string value = decodedStrings[29]; return value == null ? DecodeString(29, 403, 29) : value; }
	public static string P() { string value = decodedStrings[30]; return value == null ? DecodeString(30, 432, 4) : value; }
	public static string p() { string value = decodedStrings[31]; return value == null ? DecodeString(31, 436, 32) : value; }
	/// <summary>
	/// The offset 468 is p's 436 plus its 32 bytes.
	/// </summary>
	public static string Q() { string value = decodedStrings[32]; return value == null ? DecodeString(32, 468, 41) : value; }
	public static string q() { string value = decodedStrings[33]; return value == null ? DecodeString(33, 509, 53) : value; }
	public static string R() { string value = decodedStrings[34]; return value == null ? DecodeString(34, 562, 36) : value; }
	public static string r() { string value = decodedStrings[35]; return value == null ? DecodeString(35, 598, 37) : value; }
	public static string S() { string value = decodedStrings[36]; return value == null ? DecodeString(36, 635, 40) : value; }
	public static string s() { string value = decodedStrings[37]; return value == null ? DecodeString(37, 675, 42) : value; }
	public static string T() { string value = decodedStrings[38]; return value == null ? DecodeString(38, 717, 15) : value; }
	public static string t() { string value = decodedStrings[39]; return value == null ? DecodeString(39, 732, 9) : value; }
	public static string U() { string value = decodedStrings[40]; return value == null ? DecodeString(40, 741, 10) : value; }
	public static string u() { string value = decodedStrings[41]; return value == null ? DecodeString(41, 751, 12) : value; }
	public static string V() { string value = decodedStrings[42]; return value == null ? DecodeString(42, 763, 12) : value; }
	public static string v() { string value = decodedStrings[43]; return value == null ? DecodeString(43, 775, 10) : value; }
	public static string W() { string value = decodedStrings[44]; return value == null ? DecodeString(44, 785, 19) : value; }
	public static string w() { string value = decodedStrings[45]; return value == null ? DecodeString(45, 804, 13) : value; }
	public static string X() { string value = decodedStrings[46]; return value == null ? DecodeString(46, 817, 3) : value; }
	public static string x() { string value = decodedStrings[47]; return value == null ? DecodeString(47, 820, 6) : value; }
	public static string Y() { string value = decodedStrings[48]; return value == null ? DecodeString(48, 826, 5) : value; }
	public static string y() { string value = decodedStrings[49]; return value == null ? DecodeString(49, 831, 8) : value; }
	/// <summary>
	/// After z, naming continues with a two-letter prefix; the pairs still alternate case and fill
	/// slots 50 onward in order.
	/// </summary>
	public static string Z() { string value = decodedStrings[50]; return value == null ? DecodeString(50, 839, 2) : value; }
	public static string z() { string value = decodedStrings[51]; return value == null ? DecodeString(51, 841, 5) : value; }
	/// <summary>
	/// aA takes slot 52, following the upper-then-lower pattern.
	/// </summary>
	public static string aA() { string value = decodedStrings[52]; return value == null ? DecodeString(52, 846, 7) : value; }
	public static string aa() { string value = decodedStrings[53]; return value == null ? DecodeString(53, 853, 7) : value; }
	public static string aB() { string value = decodedStrings[54]; return value == null ? DecodeString(54, 860, 5) : value; }
	public static string ab() { string value = decodedStrings[55]; return value == null ? DecodeString(55, 865, 1) : value; }
	/// <summary>
	/// The last slice covers bytes 866 to 868, so the table must hold at least 869 bytes.
	/// </summary>
	public static string aC() { string value = decodedStrings[56]; return value == null ? DecodeString(56, 866, 3) : value; }

	/// <summary>
	/// As an explicit static constructor, this is guaranteed to run before the first accessor reads
	/// encodedStrings, so no accessor ever sees undecoded bytes.
	/// </summary>
	static ae() {
		// The size must match the number of accessors; a slot index at or past 57 would throw.
		decodedStrings = new string[57];
		encodedStrings = new byte[] {
237,232,252,236,221,219,205,207,206,202,211,201,207,201,195,133,217,212,213,
212,203,209,213,222,211,199,217,222,216,153,154,155,206,228,230,236,175,194,
249,225,246,234,160,198,231,244,164,198,246,242,232,212,217,220,231,173,239,
189,235,160,235,185,239,167,151,144,216,148,192,148,221,144,153,211,157,193,
144,156,213,152,179,149,142,152,146,150,152,221,180,154,130,156,129,150,134,
144,234,130,165,168,169,170,133,191,138,172,179,181,133,168,169,168,187,181,
188,249,243,225,252,148,160,151,181,167,248,132,177,187,78,11,75,72,91,92,73,
73,2,87,72,68,6,66,92,70,95,75,76,80,81,81,54,55,123,65,120,94,69,67,119,
90,103,102,105,103,106,47,33,51,34,74,114,69,99,113,42,66,127,111,56,122,
127,106,111,120,118,51,100,121,115,55,113,109,9,14,24,29,7,0,2,103,104,42,
18,41,9,20,16,38,21,22,21,24,16,27,92,80,76,83,19,30,27,26,21,27,46,101,
24,40,60,60,41,101,48,38,51,49,41,41,55,32,115,123,59,56,43,44,57,57,114,
39,56,52,118,50,44,54,207,219,220,192,193,193,166,167,168,231,207,214,200,
203,203,196,222,210,214,222,158,243,211,218,146,157,144,253,217,208,231,220,
240,238,181,232,180,160,229,227,244,226,236,232,226,193,237,233,255,213,249,
244,251,202,239,255,209,251,245,242,253,185,224,237,158,203,197,217,150,
195,225,181,210,209,180,185,198,181,188,197,185,148,141,149,154,223,146,
146,134,211,147,158,152,153,145,150,190,235,188,166,238,134,158,237,142,
170,174,170,133,168,177,169,190,251,182,182,170,255,186,180,188,183,240,
152,132,247,152,188,68,64,9,122,71,67,69,78,77,77,0,109,71,69,87,13,121,116,
117,106,123,115,121,126,102,19,26,17,112,101,123,120,42,92,97,103,61,61,83,
93,108,83,69,111,114,110,112,124,84,122,117,124,77,107,115,109,101,114,100,
114,126,55,100,116,25,24,13,13,78,12,13,3,12,12,20,65,4,2,68,11,15,23,20,
88,55,13,58,10,59,30,17,22,19,40,32,26,25,63,58,32,32,40,19,4,44,53,33,45,
47,35,27,3,51,41,53,46,63,45,57,2,27,62,49,54,51,30,38,29,197,216,220,246,
235,220,216,204,192,207,201,210,206,228,203,203,212,222,219,205,215,208,
210,226,251,221,211,222,196,197,209,214,254,212,193,219,209,236,224,228,
231,237,244,222,226,226,242,236,249,254,209,235,214,240,239,233,205,218,
226,217,249,228,224,214,133,134,133,136,128,139,179,164,140,149,129,141,
143,131,187,166,149,150,149,152,144,155,181,143,186,156,131,133,169,190,
134,189,165,184,188,138,161,162,161,172,172,167,159,136,148,152,135,170,
183,182,185,183,186,128,153,175,160,188,162,152,164,159,187,166,94,116,97,
91,99,64,72,72,103,77,84,83,95,120,103,77,95,88,83,102,71,80,73,79,109,80,95,
95,88,82,87,65,99,100,102,64,124,71,99,126,118,92,73,115,75,104,96,96,95,
117,108,107,103,64,82,114,77,90,66,78,100,114,103,101,5,5,27,12,49,29,9,14,
7,10,22,4,2,52,13,11,29,23,29,89,57,30,15,93,49,31,25,1,53,27,29,5,106,15,
39,42,37,31,62,34,54,38,39,36,102,29,9,17,63,40,44,121,13,43,61,41,59,60,
62,18,36,56,35,54,197,197,136,234,194,198,220,224,229,224,128,242,207,202,
212,201,223,246,205,213,202,214,156,250,211,192,144,242,218,222,196,149,218,
254,229,249,203,247,248,232,240,237,225,237,166,215,241,232,234,200,223,218,
202,204,177,206,213,208,192,227,249,205,217,193,185,198,184,155,129,181,161,
174,161,183,179,204,165,164,169,130,153,171,141,148,142,186,132,137,162,134,
157,129,147,153,217,160,153,229,230,249,224
		};

		// A single pass over every byte; running it a second time would scramble the data again,
		// because XOR with the same key restores the input.
		for (int index = 0; index < encodedStrings.Length; index++) {
			// Each byte's key is its index XOR 170 (10*17), and the cast keeps only the low 8
			// bits. For index 300 the key is 300 ^ 170 = 390, and the byte cast leaves 134, the
			// same as (300 & 0xFF) ^ 170.
			encodedStrings[index] = (byte)(encodedStrings[index] ^ index ^ 10*17);
		}
	}
}
}
