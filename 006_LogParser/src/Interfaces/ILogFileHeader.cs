/*
 * Log file header identified by a one-character code and a description.
 */
namespace LogParser.Interfaces
{
	public interface ILogFileHeader
	{
		char Code { get; }
		string Description { get; }
	}
}
