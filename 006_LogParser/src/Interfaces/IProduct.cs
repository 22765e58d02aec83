/*
 * A product model: its code, log name, sensor slots, and an event parser taking a block and index.
 */
using LogParser.Domain;

namespace LogParser.Interfaces
{
    public interface IProduct
    {
        Product Product { get; }
        string LogName { get; }
        ISensorConfiguration[] SensorConfigurations { get; }
        IDataLogEvent Parse(byte[] dataBlock, int index);
    }
}
