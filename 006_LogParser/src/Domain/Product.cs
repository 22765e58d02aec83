/*
 * Product model codes 0–2, with Unknown as -1.
 */
namespace LogParser.Domain
{
    public enum Product
    {
        Unknown = -1,
        Mgc = 0,
        MgcPump = 1,
        MgcDisposable = 2,
    }
}
