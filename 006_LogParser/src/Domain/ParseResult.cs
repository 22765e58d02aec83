/*
 * Block parse outcomes; BlockNotIncluded is -1, apart from Success and Error.
 */
namespace LogParser.Domain
{
    public enum ParseResult
    {
        BlockNotIncluded = -1,
        Success = 0,
        Error = 1,
    }
}
