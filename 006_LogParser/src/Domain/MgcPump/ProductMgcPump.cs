using LogParser.Domain.Mgc;
using LogParser.Interfaces;

namespace LogParser.Domain.MgcPump
{
    /// <summary>
    /// The product definition of an MGC Pump Clip.
    /// </summary>
    public class ProductMgcPump : ProductBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProductMgcPump"/> class.
        /// </summary>
        public ProductMgcPump()
            : base(Product.MgcPump, "Multi Gas Clip Pump", new ISensorConfiguration[]
                       {
                           new MgcPumpUnitSensorConfiguration(),
                           new MgcH2SSensorConfiguration(),
                           new MgcCoSensorConfiguration(),
                           new MgcO2SensorConfiguration(),
                           new MgcPumpLelSensorConfiguration(),
                           new MgcBatterySensorConfiguration(),
                           new MgcTemperatureSensorConfiguration(),
                           new MgcPumpSensorConfiguration()
                       })
        {
            // for pump records, we need to use the pump alarm status
            foreach (var sc in this.SensorConfigurations)
            {
                // This must run after the base constructor so it overrides each configuration's
                // own alarm status, giving every sensor the pump alarm codes.
                sc.ReadingAlarmStatus = new MgcPumpAlarmStatus();
            }
        }

        /// <summary>
        /// Parses a data log event from an array of byte data starting at a particular index.
        /// </summary>
        /// <param name="dataBlock">The array of bytes of which we will parse the event data.</param>
        /// <param name="index">The index of the data block at which to start parsing.</param>
        /// <returns>A parsed instance of a data log event object.</returns>
        public override IDataLogEvent Parse(byte[] dataBlock, int index)
        {
            // Parsing is delegated to the pump event parser, which may return null on a failed
            // generic parse.
            return MgcPumpDataLogEvent.Parse(dataBlock, index);
        }
    }
}
