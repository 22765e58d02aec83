using System;

namespace LogParser.Utilities
{
		/// <summary>
		/// Extension methods for the <see cref="Array"/> class.
		/// </summary>
		public static class ArrayExtensions
		{
				/// <summary>
				/// Determine whether a value eixsts in an array.
				/// </summary>
				/// <param name="me"><see cref="Array"/> this object</param>
				/// <param name="value">The value to check for/</param>
				/// <returns>True if found; false otherwise.</returns>
				public static bool Contains(this Array me, object value)
				{
						var found = false;
						// A null value never matches, so Contains(null) is false even when the
						// array holds nulls.
						if (value != null)
						{
								for (var i = 0; i < me.Length; i++)
								{
										// Elements must be non-null because Equals is called on
										// each one. Boxed values compare by type as well, so an
										// int[] { 1 } does not contain 1L.
										if (me.GetValue(i).Equals(value))
										{
												found = true;
												break;
										}
								}
						}
						return found;
				}


				/// <summary>
				/// Return the value of the last object in the array.
				/// </summary>
				/// <param name="me"><see cref="Array"/> this object.</param>
				/// <returns>An <see cref="System.Object" />.</returns>
				public static object Last(this Array me)
				{
						// The array must not be empty. Length 0 gives index -1, and GetValue
						// throws for it.
						var index = me.Length - 1;
						return me.GetValue(index);
				}

				/// <summary>
				/// Set all values of the array to a given starting value.
				/// </summary>
				/// <typeparam name="T">Type of elements in the array and of the value.</typeparam>
				/// <param name="arr">This array.</param>
				/// <param name="value">The value.</param>
				public static void Set<T>(this T[] arr, T value)
				{
						for (int i = 0; i < arr.Length; i++)
						{
								arr[i] = value;
						}
				}

				/// <summary>
				/// Set a range of values of the array to a given starting value.
				/// </summary>
				/// <typeparam name="T">Type of elements in the array and of the value.</typeparam>
				/// <param name="arr">This array.</param>
				/// <param name="value">The value.</param>
				/// <param name="startIndex">The start index of the value range.</param>
				/// <param name="length">The range length.</param>
				public static void Set<T>(this T[] arr, T value, int startIndex, int length)
				{
						// The range must lie inside the array. For example, startIndex 2 and
						// length 3 write indices 2, 3 and 4.
						int end = startIndex + length;
						for (int i = startIndex; i < end; i++)
						{
								arr[i] = value;
						}
				}
		}
}
