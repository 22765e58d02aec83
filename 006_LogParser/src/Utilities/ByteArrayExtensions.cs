using System;
using System.Collections;
using System.Text;

namespace LogParser.Utilities
{
		/// <summary>
		/// Extension methods for the <see cref="Byte[]"/> class.
		/// </summary>
		public static class ByteArrayExtensions
		{
				/// <summary>
				///  Assess the equality of one array to another.
				/// </summary>
				/// <param name="me">This object.</param>
				/// <param name="value">The value to check for.</param>
				/// <returns>True if equal; false otherwise.</returns>
				public static bool Compare(this byte[] me, byte[] value)
				{
						// The pattern must be non-null and non-empty. This holds for every search
						// helper in this class.
						if (value == null)
						{
								throw new ArgumentNullException("value");
						}

						if (value.Length == 0)
						{
								throw new ArgumentException("Argument 'value' cannot be empty.");
						}

						/* Arrays of different length should be compared with StructuralComparisons.StructuralEqualityComparer.Equals
						 * http://stackoverflow.com/questions/8808335/why-does-arrayequals-return-false-although-the-arrays-have-the-same-values
						 */
						IStructuralEquatable objA = me;
						// Compares contents element by element instead of by reference.
						return objA.Equals(value, StructuralComparisons.StructuralEqualityComparer);
				}

				/// <summary>
				/// Check whether this array begins with the provided array.
				/// </summary>
				/// <param name="me">This object.</param>
				/// <param name="value">The value to check for.</param>
				/// <returns>True if it begins with; false otherwise.</returns>
				public static bool StartsWith(this byte[] me, byte[] value)
				{
						if (value == null)
						{
								throw new ArgumentNullException("value");
						}

						if (value.Length == 0)
						{
								throw new ArgumentException("Argument 'value' cannot be empty.");
						}

						// An array shorter than the pattern is reported as no match instead of
						// failing the copy.
						if (value.Length > me.Length)
						{
								return false;
						}

						// Only the leading bytes are copied, so that Compare sees two arrays of
						// equal length.
						var subValue = new byte[value.Length];
						Buffer.BlockCopy(me, 0, subValue, 0, value.Length);

						return Compare(subValue, value);
				}

				/// <summary>
				/// Check whether this array contains the provided array starting at the provided index.
				/// </summary>
				/// <param name="me">This object.</param>
				/// <param name="value">The value to check for.</param>
				/// <param name="index">The starting index.</param>
				/// <returns>True if contains; false otherwise.</returns>
				public static bool ContainsAt(this byte[] me, byte[] value, UInt32 index)
				{
						if (value == null)
						{
								throw new ArgumentNullException("value");
						}

						if (value.Length == 0)
						{
								throw new ArgumentException("Argument 'value' cannot be empty.");
						}

						// An int minus a UInt32 is computed as a long, so an index past the end
						// gives a negative room and returns false. For example, length 4 and index
						// 6 give -2.
						if (value.Length > me.Length - index)
						{
								return false;
						}

						var subValue = new byte[value.Length];
						// After the check, index is no greater than Length, so the cast to Int32
						// cannot overflow.
						Buffer.BlockCopy(me, (Int32)index, subValue, 0, value.Length);

						return Compare(subValue, value);
				}

				/// <summary>
				/// Perform a buffer copy on the given array.
				/// </summary>
				/// <param name="me">This object.</param>
				/// <returns>The copied <see cref="System.Byte[]"/>.</returns>
				public static byte[] CopyFull(this byte[] me)
				{
						// Produces an independent array of the same length; an empty input gives
						// an empty copy.
						var bytes = new byte[(me.Length)];
						Buffer.BlockCopy(me, 0, bytes, 0, bytes.Length);
						return bytes;
				}

				/// <summary>
				/// Get the index of the first occurrence of an array within the given array.
				/// </summary>
				/// <param name="me">This object.</param>
				/// <param name="value">The value to check for.</param>
				/// <param name="startIndex">The starting index for this search.</param>
				/// <returns></returns>
				public static int IndexOfArray(this byte[] me, byte[] value, UInt32 startIndex)
				{
						return me.IndexOfArray(value, startIndex, 1);
				}

				/// <summary>
				/// Get the index of the nth occurrence of an array within the given array.
				/// </summary>
				/// <param name="me">This object.</param>
				/// <param name="value">The value to check for.</param>
				/// <param name="startIndex">The starting index for this search.</param>
				/// <param name="matchNumber">The nth occurrenct.</param>
				/// <returns>The index of occurrence.</returns>
				public static int IndexOfArray(this byte[] me, byte[] value, UInt32 startIndex, UInt32 matchNumber)
				{
						if (value == null)
						{
								throw new ArgumentNullException("value");
						}

						if (value.Length == 0)
						{
								throw new ArgumentException("Argument 'value' cannot be empty.");
						}

						if (matchNumber == 0)
						{
								throw new ArgumentException("Argument 'matchNumber' must be 1 or greater.");
						}

						int curMatch = 0;
						int retVal = -1;

						for (int i = (int)startIndex; i < me.Length; i++)
						{
								// A position is tried only when the whole pattern fits from it,
								// which keeps me[i + j] in bounds.
								if (value[0] == me[i] && (me.Length - i) >= value.Length)
								{
										bool allMatched = true;

										for (var j = 1; j < value.Length && allMatched; j++)
										{
												if (me[i + j] != value[j])
												{
														allMatched = false;
												}
										}

										if (allMatched)
										{
												curMatch++;
												if (curMatch == matchNumber)
												{
														retVal = i;
														break;
												}
												else
												{
														// Jumps to the last byte of the match; the loop's
														// i++ then moves past it, so matches do not overlap.
														i += value.Length - 1;
												}
										}
								}

								if (curMatch == matchNumber)
								{
										break;
								}
						}

						return retVal;
				}

				/// <summary>
				/// Writes "0x" once, then uppercase hex. The first byte stands alone, then bytes
				/// come in pairs, and a line break follows every sixth byte after the first five.
				/// For example, 01..05 gives "0x01 0203 0405" plus a newline.
				/// </summary>
				public static string ToHexString(this byte[] me)
				{
						var sb = new StringBuilder(me.Length * 2);
						int count = 1;
						for (int i = 0; i < me.Length; i++)
						{
								++count;
								if (i == 0)
								{
										sb.Append("0x");
								}

								// Writes the high nibble first, then the low nibble.
								sb.Append("0123456789ABCDEF"[me[i] >> 4]);
								sb.Append("0123456789ABCDEF"[me[i] & 0xF]);

								if (count % 2 == 0 && count % 6 != 0)
								{
										sb.Append(" ");
								}
								else if (count % 6 == 0)
								{
										sb.AppendLine(string.Empty);
								}
						}

						return sb.ToString();
				}
		}
}
