/*
 * Event outcome codes 0–3: pass, fail, no status or not applicable.
 */
namespace LogParser.Domain
{
    public enum EventPassFail
    {
        Pass = 0,
        Fail = 1,
        NoStatus = 2,
        NotApplicable = 3
    }
}
