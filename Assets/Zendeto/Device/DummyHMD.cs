/*
 * Fallback headset used when no VR SDK is detected; it registers placeholder id, kind and brand
 * metrics under the headset group and reports fixed property values.
 */
using Zendeto.Metric;
namespace Zendeto.Device
{
	internal class DummyHMD : HMD, Device
	{
		private ImmutableMetric	deviceID;
		private ImmutableMetric	deviceKind;
		private ImmutableMetric	deviceBrand;

		private int countCheckIfPresent;

		/// <summary>
		/// Reads as present every time; a positive counter is decremented first but does not change
		/// the answer.
		/// </summary>
		public bool IsPresent
		{
			get
			{
				if (countCheckIfPresent>0)
				{
					countCheckIfPresent--;
					return true;
				}
				return true;
			}
		}

		public void CreateMetrics(){
			// The id metric takes the fixed DeviceID string defined below.
			deviceID = new ImmutableMetric("d.headset", "id", this.DeviceID);
			MetricPool.Instance.AddMetric(deviceID);

			deviceKind = new ImmutableMetric("d.headset", "kind", "Unknown");
			MetricPool.Instance.AddMetric(deviceKind);

			deviceBrand = new ImmutableMetric("d.headset", "brand", "Unknown");
			MetricPool.Instance.AddMetric(deviceBrand);
		}


		public string DeviceID {
			get { return "DUMMY_DEVICE"; }
		}
		
		public double Latency {
			get { return 0.0; }
		}
		
		public string DeviceType {
			get { return "HMD"; }
		}
		
		public string DeviceModel {
			get { return "Unknown"; }
		}
	}
}
