/*
 * Contract for headsets: report whether present, then register descriptive metrics in the shared
 * pool.
 */
namespace Zendeto.Device
{
	internal interface Device{
		bool IsPresent
		{
			get;
		}
		void CreateMetrics();
	}
}
