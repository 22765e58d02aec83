/*
 * Per-reading states 0–4, from Ok through overloads, disabled and warming up.
 */
namespace LogParser.Domain
{
    public enum SensorReadingStatus 
    {
        Ok = 0, Overload = 1, NegativeOverload = 2, Disabled = 3, WarmingUp = 4
    }
}
