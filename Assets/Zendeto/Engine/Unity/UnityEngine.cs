/*
 * Wraps the Unity side of the collector. On construction it creates a GameObject carrying a
 * UnityGateway component, plus a logger plugin that prints to the Unity console. CreateMetrics
 * reads SystemInfo and Application to build immutable metrics and adds them to MetricPool, so the
 * controller can send them once. The override properties and SetCurrentTime look up the
 * UnityGateway component on each call and forward to it.
 */
using System;

namespace Zendeto.Engine.Unity {
	internal class UnityEngine {
		private UnityLoggerPlugin loggerPlugin;

        private global::UnityEngine.GameObject unityGateway;

        /// <summary>
        /// Metrics which belongs to the game state, and that we need to update
        /// </summary>
		private Metric.RealAverageMetric frameRate;
        private Metric.LogMetric logMetric;

        /// <summary>
        /// Metrics correlated to the game state that we do not need to update afterwards
        /// </summary>
        private Metric.ImmutableMetric deviceID;
		private Metric.ImmutableMetric graphicsDeviceVendor;
		private Metric.ImmutableMetric graphicsDeviceName;
		private Metric.ImmutableMetric graphicsMemorySize;
        private Metric.ImmutableMetric processorCount;
        private Metric.ImmutableMetric processorType;
        private Metric.ImmutableMetric systemMemorySize;
        private Metric.ImmutableMetric operatingSystem;
        private Metric.ImmutableMetric unityVersion;

        public UnityEngine() {
			this.loggerPlugin = new UnityLoggerPlugin();
			// The GameObject is created in the constructor, so this class has to be built on the
			// Unity main thread.
			this.unityGateway = new global::UnityEngine.GameObject();
            this.unityGateway.AddComponent<UnityGateway>();
        }

		/// <summary>
		/// Each call builds new metric objects and appends them to the pool; a second call leaves
		/// both sets there.
		/// </summary>
		public void CreateMetrics() {
			Log.Logger.Instance.Log(Log.Logger.Type.Debug, "CreateMetrics() called");

			// Each path and key pair becomes the jsonPath and key passed to the native SetMetric,
			// for example path d.gpu with key model.
			this.deviceID = new Metric.ImmutableMetric ("d.headset", "id", this.GetSystemID());
			Metric.MetricPool.Instance.AddMetric(this.deviceID);

			this.graphicsDeviceVendor = new Metric.ImmutableMetric("d.gpu", "brand", global::UnityEngine.SystemInfo.graphicsDeviceVendor);
			Metric.MetricPool.Instance.AddMetric(this.graphicsDeviceVendor);

			this.graphicsDeviceName = new Metric.ImmutableMetric("d.gpu", "model", global::UnityEngine.SystemInfo.graphicsDeviceName);
			Metric.MetricPool.Instance.AddMetric(this.graphicsDeviceName);

			// SystemInfo.graphicsMemorySize is an int in megabytes. It is sent as its decimal
			// string, and isNumeric marks it as numeric.
			this.graphicsMemorySize = new Metric.ImmutableMetric("d.gpu", "gdram", Convert.ToString(global::UnityEngine.SystemInfo.graphicsMemorySize));
			this.graphicsMemorySize.isNumeric = true;
			Metric.MetricPool.Instance.AddMetric(this.graphicsMemorySize);

			this.unityVersion = new Metric.ImmutableMetric("d.software", "unityVersion", this.GetUnityVersion());
			Metric.MetricPool.Instance.AddMetric(this.unityVersion);
		
		}

		public Log.LoggerPlugin LoggerPlugin {
			get {
				return this.loggerPlugin;
			}
		}

		/// <summary>
		/// Returns a fixed string rather than a value read from the device, so every install
		/// reports the same id.
		/// </summary>
		private string GetSystemID() {
			return "deviceUniqueIdentifier_off";
		}

		private string GetUnityVersion() {
			return global::UnityEngine.Application.unityVersion;
		}

		/// <summary>
		/// GetComponent runs on every get and set, and it touches Unity objects, so these members
		/// have to be used from the main thread.
		/// </summary>
		public global::UnityEngine.Camera CameraOverride {
			set {
				this.unityGateway.GetComponent<UnityGateway>().CameraOverride = value;
			}
            get {
                return this.unityGateway.GetComponent<UnityGateway>().CameraOverride;
            }
		}

		public string ContextOverride {
			set {
				this.unityGateway.GetComponent<UnityGateway>().ContextOverride = value;
			}
            get {
                return this.unityGateway.GetComponent<UnityGateway>().ContextOverride;
            }
		}

        public bool ActiveOverride {
            get {
                return this.unityGateway.GetComponent<UnityGateway>().ActiveOverride;
            }
            set {
                this.unityGateway.GetComponent<UnityGateway>().ActiveOverride = value;
            }
        }

        public bool TimeOverride {
            get {
                return this.unityGateway.GetComponent<UnityGateway>().TimeOverride;
            }
            set {
                this.unityGateway.GetComponent<UnityGateway>().TimeOverride = value;
            }
        }

        public void SetCurrentTime(float currentTime) {
            this.unityGateway.GetComponent<UnityGateway>().SetCurrentTime(currentTime);
        }

	}

	internal class UnityLoggerPlugin : Log.LoggerPlugin {

        public UnityLoggerPlugin() {

        }

        // Type.Debug, Type.Error, Type.Warning, Type.Info

        public void Log(Zendeto.Log.Logger.Type type, string message) {
            // None and any value outside the enum fall to the default branch and print without a
            // type tag. Info and Debug both go to Debug.Log; only Warning and Error use the
            // console's warning and error channels.
            switch(type) {
                case Zendeto.Log.Logger.Type.Info :
                    global::UnityEngine.Debug.Log("ZendetoVR <Info> : " + message);
                    break;
                case Zendeto.Log.Logger.Type.Warning :
                    global::UnityEngine.Debug.LogWarning("ZendetoVR <Warning> : " + message);
                    break;
                case Zendeto.Log.Logger.Type.Error :
                    global::UnityEngine.Debug.LogError("ZendetoVR <Error> : " + message);
                    break;
                case Zendeto.Log.Logger.Type.Debug :
                    global::UnityEngine.Debug.Log("ZendetoVR <Debug> : " + message);
                    break;
                default :
                    global::UnityEngine.Debug.Log("ZendetoVR : " + message);
                    break;
            }
        }

	}

}
