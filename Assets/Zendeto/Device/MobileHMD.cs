/*
 * Two head-mounted display types, one for each supported headset. Each reports IsPresent as true
 * and does nothing when constructed. Only a call to CreateMetrics creates its headset metrics,
 * which have constant values in the "d.headset" group, and adds them to MetricPool.Instance.
 */
namespace Zendeto.Device {
	internal class CardboardHMD : HMD, Device {

        private string smartphoneID;
        private Metric.ImmutableMetric deviceID;
		private Metric.ImmutableMetric deviceModel;
		private Metric.ImmutableMetric deviceBrand;

		public CardboardHMD() {

		}

		#region Class functions

		public bool IsPresent {
			get {
				return true;
			}
		}

		public void CreateMetrics() {

			this.deviceModel = new Metric.ImmutableMetric("d.headset", "model", "Google Cardboard");
			Metric.MetricPool.Instance.AddMetric(this.deviceModel);

			this.deviceBrand = new Metric.ImmutableMetric("d.headset", "brand", "Google");
			Metric.MetricPool.Instance.AddMetric(this.deviceBrand);

		}

		#endregion

	}

	internal class GearVRHMD : HMD, Device {

		private string smartphoneID;
		private Metric.ImmutableMetric deviceID;
		private Metric.ImmutableMetric deviceKind;
		private Metric.ImmutableMetric deviceBrand;
		private Metric.RealAverageMetric latency;

		public GearVRHMD() {

        }

		#region Class functions

		public bool IsPresent {
			get {
				return true;
			}
		}

		public void CreateMetrics() {

			// This type reports a "kind" where the other reports a "model"; both report a "brand".
			this.deviceKind = new Metric.ImmutableMetric("d.headset", "kind", "GearVR");
			Metric.MetricPool.Instance.AddMetric(this.deviceKind);

			this.deviceBrand = new Metric.ImmutableMetric("d.headset", "brand", "Samsung");
			Metric.MetricPool.Instance.AddMetric(this.deviceBrand);

		}

		#endregion

	}

}
