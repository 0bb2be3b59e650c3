/*
 * Headset for the Oculus SDKs, whose generation number comes from the factory. CreateMetrics
 * registers an Oculus brand metric and a kind metric chosen from that number in the shared pool.
 */
using System;

using Zendeto.Metric;
using Zendeto.Log;
namespace Zendeto.Device
{
	internal class OculusHMD : HMD, Device
	{
		public event ValueContainer.UpdateMetricHandler latencyUpdated;
		private ImmutableMetric	deviceID;
		private ImmutableMetric	deviceKind;
		private ImmutableMetric	deviceBrand;
		private RealAverageMetric	latency;
		private int	sdk_;

		public OculusHMD(int sdk)
		{
			// Stored as given with no range check, so any value other than 1 to 3 reaches the
			// Unknown branch.
			sdk_ = sdk;
		}

		public bool IsPresent
		{
			// Always reports present; the factory creates this class only after the SDK name
			// matched.
			get	{ return true; }
		}

		public void CreateMetrics(){
			Logger.Instance.Log(Logger.Type.Error, "CreateMetrics() called from OculusHMD");


			deviceBrand = new ImmutableMetric("d.headset", "brand", "Oculus");
			MetricPool.Instance.AddMetric(deviceBrand);
			// Example: the factory passes 2 for OculusDk2, so the kind metric becomes DK2.
			if(sdk_ == 1){
				deviceKind = new ImmutableMetric("d.headset", "kind", "DK1");
				MetricPool.Instance.AddMetric(deviceKind);
			}
			else if(sdk_ == 2){
				deviceKind = new ImmutableMetric("d.headset", "kind", "DK2");
				MetricPool.Instance.AddMetric(deviceKind);
			}
			else if(sdk_ == 3){
				deviceKind = new ImmutableMetric("d.headset", "kind", "CV1");
				MetricPool.Instance.AddMetric(deviceKind);
			}
			else{
				deviceKind = new ImmutableMetric("d.headset", "kind", "Unknown");
				MetricPool.Instance.AddMetric(deviceKind);
			}
		}
	}
}
