/*
 * Abstract base for one log section tied to a file header. The constructor rejects a null header
 * and builds the byte marker from the header code. Subclasses parse the block bytes using the
 * product configuration and the logger, and can clear their records.
 */
using System;
using Common.Logging;
using LogParser.Domain;

namespace LogParser.Interfaces
{
		public abstract class LogBlock : ILogBlock
		{
				public const string LOG_FILE_SECTION_COMMON_DENOTATION = "FF9393FF";
				public const string LOG_FILE_SECTION_DENOTATION = "FF9393FF [{0}]";
				public const string LOG_FILE_END_OF_SECTION = "0xFFFFFFFF";

				public abstract int RecordCount { get; }

				public ILogFileHeader Header { get; private set; }

				public string MarkerString { get { return string.Format(LOG_FILE_SECTION_DENOTATION, Header.Code); } }

				public byte[] MarkerBytes { get; private set; }

				public byte[] BlockData { get; protected set; }


				protected LogBlock(ILogFileHeader headerType)
				{
						if (headerType == null)
						{
								throw new ArgumentNullException("headerType");
						}

						Header = headerType;

						// The first four bytes match the hex text FF9393FF. They are followed by
						// '[' (0x5B), the header code as one byte, ']' (0x5D) and a space (0x20).
						// Convert.ToByte throws if the code cannot become a byte.
						MarkerBytes = new byte[] { 0xFF, 0x93, 0x93, 0xFF, 0x5B, Convert.ToByte(Header.Code), 0x5D, 0x20 };
				}

				public abstract ParseResult Parse(byte[] blockData, IProduct configurationBlock, ILog logger);

				public abstract void ClearRecords();
		}
}
