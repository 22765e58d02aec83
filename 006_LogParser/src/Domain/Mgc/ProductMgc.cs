/*
 * Represents the multi gas clip product: it registers its seven sensor configurations and turns
 * raw data-block entries into MgcDataLogEvent objects.
 */
namespace LogParser.Domain.Mgc
{
    using global::LogParser.Domain;
    using global::LogParser.Interfaces;

    public class ProductMgc : ProductBase
    {
        /// <summary>
        /// Array positions 1 to 5 match the configuration indexes that the H2S, CO, O2, LEL and
        /// battery classes pass to their base.
        /// </summary>
        public ProductMgc()
            : base(
                Product.Mgc, 
                "Multi Gas Clip", 
                new ISensorConfiguration[]
                    {
                        new MgcUnitSensorConfiguration(), 
                        new MgcH2SSensorConfiguration(), 
                        new MgcCoSensorConfiguration(), 
                        new MgcO2SensorConfiguration(), 
                        new MgcLelSensorConfiguration(), 
                        new MgcBatterySensorConfiguration(), 
                        new MgcTemperatureSensorConfiguration()
                    })
        {
        }

        public override IDataLogEvent Parse(byte[] dataBlock, int index)
        {
            return MgcDataLogEvent.Parse(dataBlock, index);
        }
    }
}
