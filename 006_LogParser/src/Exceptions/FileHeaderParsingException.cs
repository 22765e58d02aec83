/*
 * Serializable exception for header parsing failures that always wraps an inner cause and adds no
 * data of its own.
 */
using System;
using System.Runtime.Serialization;

namespace LogParser.Exceptions
{
		[Serializable]
		public class FileHeaderParsingException : Exception
		{
				public FileHeaderParsingException(string message, Exception inner)
						: base(message, inner)
				{
				}

				protected FileHeaderParsingException(
						SerializationInfo info,
						StreamingContext context)
						: base(info, context)
				{ }
		}
}
