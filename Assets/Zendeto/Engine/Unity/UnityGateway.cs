namespace Zendeto.Engine.Unity {
	/// <summary>
	/// The SDK's component in the game: it keeps the overrides that the game sets, refreshes the
	/// dynamic metrics from them each frame while active, and hands the app's lifecycle to the
	/// Controller. It lives across scene loads.
	/// </summary>
	internal class UnityGateway : global::UnityEngine.MonoBehaviour {

		public global::UnityEngine.Camera CameraOverride;
		public string ContextOverride;
		public bool ActiveOverride = true;
		public bool TimeOverride;

		private float currentTime;
		private Metric.MutableMetric context;
		private Metric.MutableMetric time;
		private Metric.MutableMetric orientation;

		void Awake() {
			DontDestroyOnLoad(this.gameObject);
			this.context = new Metric.MutableMetric("g.state", "context");
			Metric.MetricPool.Instance.AddMetric(this.context);
			this.time = new Metric.MutableMetric("g.state", "time");
			Metric.MetricPool.Instance.AddMetric(this.time);
			this.orientation = new Metric.MutableMetric("g.camera", "orientation");
			Metric.MetricPool.Instance.AddMetric(this.orientation);
		}

		public void SetCurrentTime(float currentTime) {
			this.currentTime = currentTime;
		}

		void Update() {
			if (!this.ActiveOverride) {
				return;
			}
			this.context.Update(this, new Metric.StringValueContainer(this.ContextOverride));
			this.time.Update(this, new Metric.RealValueContainer(this.TimeOverride ? this.currentTime : global::UnityEngine.Time.time));
			global::UnityEngine.Camera camera = this.CameraOverride != null ? this.CameraOverride : global::UnityEngine.Camera.main;
			if (camera != null) {
				this.orientation.Update(this, new Metric.StringValueContainer(camera.transform.eulerAngles.ToString()));
			}
		}

		void OnApplicationPause(bool paused) {
			if (paused) {
				Controller.Instance.OnPause();
			} else {
				Controller.Instance.OnResume();
			}
		}

		void OnDisable() {
			Controller.Instance.OnDisable();
		}

	}
}
