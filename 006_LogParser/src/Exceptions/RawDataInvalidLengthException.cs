/*
 * Subtype of FieldDataInvalidException for raw data of the wrong length, so callers can catch the
 * length case apart from other field errors while still reading the same field properties. Its
 * constructors only chain: the shorter ones supply an empty message and a null inner exception.
 */
using System;
using System.Runtime.Serialization;

namespace LogParser.Exceptions
{
		[Serializable]
		public class RawDataInvalidLengthException : FieldDataInvalidException
		{
				public RawDataInvalidLengthException(byte[] rawData, string fieldName, ushort fieldIndex, ushort expectedFieldLength)
						: this(string.Empty, rawData, fieldName, fieldIndex, expectedFieldLength)
				{
				}
				public RawDataInvalidLengthException(string message, byte[] rawData, string fieldName, ushort fieldIndex, ushort expectedFieldLength)
						: this(message, rawData, fieldName, fieldIndex, expectedFieldLength, null)
				{
				}

				public RawDataInvalidLengthException(string message, byte[] rawData, string fieldName, ushort fieldIndex, ushort expectedFieldLength, Exception inner)
						: base(message, rawData, fieldName, fieldIndex, expectedFieldLength, inner)
				{
				}

				protected RawDataInvalidLengthException(
						SerializationInfo info,
						StreamingContext context)
						: base(info, context)
				{ }
		}
}
