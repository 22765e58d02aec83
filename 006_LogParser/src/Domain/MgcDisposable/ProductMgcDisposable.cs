/*
 * Defines the disposable MGC model, named "MGC Simple", with six sensor slots. The slots run in
 * device, H2S, CO, O2, LEL, temperature order, which matches the MgcDisposableSensorType
 * numbering. After the base constructor runs, each slot's ReadingAlarmStatus is replaced with a
 * new MgcAlarmStatus. Event records are decoded by the shared MgcDataLogEvent parser.
 */
using LogParser.Domain.Mgc;
using LogParser.Interfaces;

namespace LogParser.Domain.MgcDisposable
{
    public class ProductMgcDisposable : ProductBase
    {
        public ProductMgcDisposable()
            : base(Product.MgcDisposable, "MGC Simple",
                new ISensorConfiguration[]
                {
                    new MgcDisposableUnitSensorConfiguration(),
                    new MgcH2SSensorConfiguration(),
                    new MgcCoSensorConfiguration(),
                    new MgcO2SensorConfiguration(),
                    new MgcDisposableLelSensorConfiguration(),
                    new MgcDisposableTemperatureSensorConfiguration()
                })
        {
            foreach (var sc in SensorConfigurations)
            {
                sc.ReadingAlarmStatus = new MgcAlarmStatus();
            }
        }

        public override IDataLogEvent Parse(byte[] dataBlock, int index)
        {
            return MgcDataLogEvent.Parse(dataBlock, index);
        }
    }
}
