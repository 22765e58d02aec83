/*
 * A named parsed value with units, its type left as object.
 */
namespace LogParser.Interfaces
{
    public interface IField
    {
        string Name { get; }
        string Units { get; }
        object Value { get; } 
       string ToString();
    }
}
