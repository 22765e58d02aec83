/*
 * Slot numbers for the disposable model; with no Battery, Temperature is 5.
 */
namespace LogParser.Domain.MgcDisposable
{
	public enum MgcDisposableSensorType
    {
		Device = 0, 
		H2S = 1, 
		CO = 2, 
		O2 = 3, 
		LEL = 4, 
		Temperature = 5,
    }
}
