/*
 * Exception for a field whose bytes fail a check. It keeps the raw bytes, field name, field index
 * and expected length as properties and folds them into the message text. The two shorter
 * constructors chain into the full one, and each constructor passes its text through
 * generateMessage, which adds a "Values:" line after any caller text.
 */
using System;
using System.Text;
using System.Runtime.Serialization;

namespace LogParser.Exceptions
{
		[Serializable]
		public class FieldDataInvalidException : Exception
		{
				public FieldDataInvalidException(byte[] fieldData, string fieldName, ushort fieldIndex, ushort expectedFieldLength)
						: this(generateMessage(string.Empty, fieldData, fieldName, fieldIndex, expectedFieldLength), fieldData, fieldName, fieldIndex, expectedFieldLength, null)
				{
				}

				public FieldDataInvalidException(string message, byte[] fieldData, string fieldName, ushort fieldIndex, ushort expectedFieldLength)
						: this(generateMessage(message, fieldData, fieldName, fieldIndex, expectedFieldLength), fieldData, fieldName, fieldIndex, expectedFieldLength, null)
				{
				}

				public FieldDataInvalidException(string message, byte[] fieldData, string fieldName, ushort fieldIndex, ushort expectedFieldLength, Exception inner)
						: base(generateMessage(message, fieldData, fieldName, fieldIndex, expectedFieldLength), inner)
				{
						// The properties are set only here, and FieldData holds the caller's own
						// array reference rather than a copy.
						FieldData = fieldData;
						FieldName = fieldName;
						FieldIndex = fieldIndex;
						ExpectedFieldLength = expectedFieldLength;
				}

				protected FieldDataInvalidException(
						SerializationInfo info,
						StreamingContext context)
						: base(info, context)
				{ }


				public byte[] FieldData { get; private set; }

				public string FieldName { get; private set; }

				public ushort FieldIndex { get; private set; }

				public ushort ExpectedFieldLength { get; private set; }


				/// <summary>
				/// Each byte is appended as a decimal number with no separator, so {10, 5} gives
				/// "105". A null or empty array prints "NULL or empty", and so does a blank name. A
				/// blank message gets no newline before the values line.
				/// </summary>
				private static string generateMessage(string message, System.Collections.Generic.ICollection<byte> fieldData, string fieldName, ushort fieldIndex, ushort expectedFieldLength)
				{
						var bytes = "NULL or empty";
						if (fieldData != null && fieldData.Count > 0)
						{
								var sb = new StringBuilder();
								foreach (var b in fieldData)
								{
										sb.Append(b);
								}
								bytes = sb.ToString();
						}

						if (string.IsNullOrWhiteSpace(fieldName))
						{
								fieldName = "NULL or empty";
						}

						if (!string.IsNullOrWhiteSpace(message))
						{
								message += Environment.NewLine;
						}

						return message + string.Format("Values: Bytes='{0}', FieldName='{1}', FieldIndex='{2}', ExpectedFieldLength='{3}'", bytes, fieldName, fieldIndex, expectedFieldLength);
				}
		}
}
