/*
 * Headset for the HTC Vive SDK; it always reports present and registers model and brand metrics in
 * the shared pool.
 */
using Zendeto.Metric;
using Zendeto.Log;
namespace Zendeto.Device
{
	internal class ViveHMD : HMD, Device
	{
		private string  smartphoneID;
		private ImmutableMetric deviceID;
		private ImmutableMetric deviceModel;
		private ImmutableMetric deviceBrand;
		
		public ViveHMD()
		{
		}
		
		public bool IsPresent
		{
			get { return true; }
		}
		
		public void CreateMetrics(){
			
			// The model is a fixed label, not read from hardware.
			deviceModel = new ImmutableMetric("d.headset","model","HTC Vive");
			MetricPool.Instance.AddMetric(deviceModel);
			
			deviceBrand = new ImmutableMetric("d.headset", "brand", "HTC");
			MetricPool.Instance.AddMetric(deviceBrand);
		}
	}
}
