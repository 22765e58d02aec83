/*
 * Display language codes 0–5, decoded by the unit's Language enum option.
 */
namespace LogParser.Domain.Mgc
{
    public enum MgcLanguages
    {
        English = 0,
        German = 1,
        French = 2,
        Spanish = 3,
        Italian = 4,
        Portuguese = 5
    }
}
