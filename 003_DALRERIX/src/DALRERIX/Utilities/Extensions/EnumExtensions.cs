/*
 * Maps an enum value to the text of its Description attribute, falling back to the value's name.
 */
using System;
using System.ComponentModel;

namespace DALRERIX.Utilities.Extensions
{
	public static class EnumExtensions
	{
		/// <summary>The value's [Description] text, else its name.</summary>
		public static string GetDescription(this Enum value)
		{
			// An undefined value has no matching field, so null here yields its name.
			var field		=value.GetType().GetField(value.ToString());
			var attributes	=field == null ? new object[0] : field.GetCustomAttributes(typeof(DescriptionAttribute), false);
			return attributes.Length == 0 ? value.ToString() : ((DescriptionAttribute)attributes[0]).Description;
		}
	}
}
