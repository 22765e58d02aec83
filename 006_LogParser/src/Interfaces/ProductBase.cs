/*
 * Abstract product description whose Product value, log name and sensor configurations are fixed
 * at construction. Subclasses decode one data log event from a block at a given index.
 */
using LogParser.Domain;

namespace LogParser.Interfaces
{
		public abstract class ProductBase : IProduct
		{
				public string LogName { get; private set; }

				public ISensorConfiguration[] SensorConfigurations { get; private set; }

				public Product Product { get; private set; }

				protected ProductBase(Product product, string logName, ISensorConfiguration[] sensorConfigurations)
				{
						this.Product = product;
						this.LogName = logName;
						this.SensorConfigurations = sensorConfigurations;
				}

				public abstract IDataLogEvent Parse(byte[] dataBlock, int index);
		}
}
