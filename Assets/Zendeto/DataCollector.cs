/*
 * Exposes a static entry point that drives a lazily created Controller singleton, which checks the
 * app credentials, registers static engine metrics and then polls every five seconds until
 * deviceFactory.Hmd.IsPresent is true. On that first positive check it sends every static metric,
 * connects through the native library, and starts a one-second timer that sends every dynamic
 * metric from MetricPool. Pause, resume and the Active flag stop and restart that timer and notify
 * the native side. Any nonzero native result sets emergencyStop, after which no more metrics are
 * sent. EventManager forwards typed custom events to the same native library as strings with a
 * type code.
 */
using System;
using System.Linq;
using System.Threading;

using System.Runtime.InteropServices;

namespace Zendeto {
	/// <summary>
	/// Whichever member here runs first creates the Controller, whose constructor makes a Unity
	/// GameObject, so that first call has to happen on the Unity main thread.
	/// </summary>
	public static class DataCollector {

		public static void Start(string appID, string appSecret) {
			Controller.Instance.Start(appID, appSecret);
		}

        /// <summary>
        /// Setting false pauses the metric timer and the native side; setting true resumes them,
        /// but only if a pause is in effect.
        /// </summary>
        public static bool Active {
            get {
                return Controller.Instance.ActiveOverride;
            }
            set {
                Controller.Instance.ActiveOverride = value;
            }
        }

        public static string ContextOverride {
            get {
                return Controller.Instance.Engine.ContextOverride;
            }
            set {
                Controller.Instance.Engine.ContextOverride = value;
            }
        }

        public static UnityEngine.Camera CameraOverride {
            get {
                return Controller.Instance.Engine.CameraOverride;
            }
            set {
                Controller.Instance.Engine.CameraOverride = value;
            }
        }

        public static bool TimeOverride {
            get {
                return Controller.Instance.Engine.TimeOverride;
            }
            set {
                Controller.Instance.Engine.TimeOverride = value;
            }
        }

        public static void SetCurrentTime(float currentTime) {
            Controller.Instance.Engine.SetCurrentTime(currentTime);
        }
    }

	internal static class EventManager {

		/// <summary>
		/// These numbers are passed to the native call as the type code, so each one must match the
		/// code the native library expects for that kind of value.
		/// </summary>
		private enum DataType {
			String = 1,
			Int = 2,
			Bool = 3,
			Float = 4
		}

		private const string dllLocation = "Zendeto_Native_DataCollector";

		/// <summary>
		/// Returns the native status, which every TrackEvent overload discards.
		/// </summary>
		[DllImport(dllLocation, CharSet = CharSet.Ansi)]
		private static extern int zendetoSendCustomEvent(string eventName, string value, DataType type);

		public static void TrackEvent(string eventName, string value) {
			zendetoSendCustomEvent(eventName, value, DataType.String);
		}

		public static void TrackEvent(string eventName, int value) {
			zendetoSendCustomEvent(eventName, value.ToString(), DataType.Int);
		}
		
		/// <summary>
		/// Booleans are sent as the lowercase strings "true" and "false", not as Boolean.ToString's
		/// "True" and "False".
		/// </summary>
		public static void TrackEvent(string eventName,bool value) {
			if (value) {
				zendetoSendCustomEvent(eventName, "true", DataType.Bool);
			} else {
				zendetoSendCustomEvent(eventName, "false", DataType.Bool);
			}
		}
		
		/// <summary>
		/// ToString uses the invariant culture, so 1.5 is sent as "1.5" on every locale.
		/// </summary>
		public static void TrackEvent(string eventName, float value) {
			zendetoSendCustomEvent(eventName, value.ToString(System.Globalization.CultureInfo.InvariantCulture), DataType.Float);
		}
	}

	/// <summary>
	/// Process-wide singleton holding the timers and the emergencyStop flag. The headset check and
	/// the metric sends run on thread-pool timer threads, while Start, pause and resume run on
	/// whatever thread calls them.
	/// </summary>
	internal sealed class Controller {

		private static volatile Controller instance;
        private string appID;
        private string appSecret;
		private Device.Factory deviceFactory;
		private Engine.Unity.UnityEngine unityEngine_;
		private NativeWrapper nativeWrapper;
		private static object syncRoot = new System.Object();
		private Toolbox toolbox;
		private System.Threading.Timer checkIfHMDConnectedTimer;
		private System.Threading.Timer mainTimer;
		/// <summary>
		/// Both intervals are in milliseconds: metrics are sent every 1 s and the headset is
		/// checked every 5 s.
		/// </summary>
		private const int mainLoopInterval = 1000;
		private const int checkIfHMDConnectedInterval = 5000;
		/// <summary>
		/// Nothing in this class sets it back to false, so after one failure every later Connect
		/// and SetMetric is skipped for the life of the process.
		/// </summary>
		private bool emergencyStop = false;
		/// <summary>
		/// Starts true so that the main timer, created after the first successful headset check,
		/// begins sending at once unless OnPause ran first.
		/// </summary>
		private bool isPlaying = true;
        private bool isActiveOverride = true;
		/// <summary>
		/// Set to 1 by the check that starts analytics; Start clears it for its own checks.
		/// </summary>
		private int analyticsStarted;

		/// <summary>
		/// The logger plugin is registered before NativeWrapper is built, so native log messages
		/// routed into Logger already have a plugin to reach.
		/// </summary>
		private Controller () {
			this.toolbox = new Toolbox();
			this.unityEngine_ = new Engine.Unity.UnityEngine();
			Log.Logger.Instance.AddPlugin(unityEngine_.LoggerPlugin);
			this.nativeWrapper = new NativeWrapper();
		}

		/// <summary>
		/// The isPlaying guard means repeated pauses notify the native side once. If the main timer
		/// does not exist yet, only the native call and the flag change happen, and the timer is
		/// later created stopped.
		/// </summary>
		public void OnPause() {
			if (this.isPlaying) {
				Log.Logger.Instance.Log(Log.Logger.Type.Debug, "OnPause() called");
				if (this.mainTimer != null) {
					// Completly stop the main timer : directly stop sending
					this.mainTimer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
				}
				nativeWrapper.OnPause();
				this.isPlaying = false;
			}

		}

		public void OnResume() {
			// Both conditions are needed: a resume while Active is false keeps everything stopped,
			// and a resume while already playing does nothing.
			if (this.ActiveOverride && !this.isPlaying) {
				Log.Logger.Instance.Log(Log.Logger.Type.Debug, "OnResume() called");
				if (this.mainTimer != null) {
					// The due time equals the period, so the first send comes one second after
					// resuming.
					this.mainTimer.Change(mainLoopInterval, mainLoopInterval);
				}
				nativeWrapper.OnResume();
				this.isPlaying = true;
			}
		}

        public bool ActiveOverride {
            get {
                return this.isActiveOverride;
            }
            set {
                // The field is assigned before OnResume runs because OnResume reads
                // ActiveOverride; with the old false value it would not resume.
                this.isActiveOverride = value;
                this.unityEngine_.ActiveOverride = value;
                if(value) {
                    this.OnResume();
                } else {
                    this.OnPause();
                }
            }
        }

		/// <summary>
		/// Unlike OnPause, this leaves isPlaying true, so a following OnResume does nothing and the
		/// timer stays stopped until an OnPause and OnResume pair runs.
		/// </summary>
		public void OnDisable() {
			Log.Logger.Instance.Log(Log.Logger.Type.Debug, "OnDisable() called");
			if (this.mainTimer != null) {
				// Completly stop the main timer : directly stop sending
				this.mainTimer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
			}
			nativeWrapper.OnDisable();
		}

		/// <summary>
		/// Double-checked locking: the volatile field lets the unlocked read see a fully built
		/// instance, and the lock ensures only one Controller is created.
		/// </summary>
		public static Controller Instance {
			get {
				if (instance == null) {
					lock (syncRoot) {
						if (instance == null) {
							instance = new Controller();
						}
					}
				}
				return instance;
			}
		}

		public Toolbox Toolbox {
			get {
				return this.toolbox;
			}
		}

		public Engine.Unity.UnityEngine Engine {
			get {
				return this.unityEngine_;
			}
		}

        public void Start(string appID, string appSecret) {
			Log.Logger.Instance.Log(Log.Logger.Type.Info, "Start() called with appID=" + appID);
			// The factory is created before the credential checks, so it exists even when Start
			// returns early.
			this.deviceFactory = new Device.Factory();
            // Null or empty credentials log a warning and return before any metric is registered
            // or any timer starts, so nothing is sent.
            if (appID == null || appID == "") {
                Log.Logger.Instance.Log(Log.Logger.Type.Warning, "App ID is not defined, please check Zendeto VR parameters");
                return;
            }
            if (appSecret == null || appSecret == "") {
                Log.Logger.Instance.Log(Log.Logger.Type.Warning, "App Secret is not defined, please check Zendeto VR parameters");
                return;
            }
            this.appID = appID;
			this.appSecret = appSecret;
			// Registers the engine's static metrics in MetricPool. SendAllMetrics sends them
			// later, and only once a headset is found.
			this.unityEngine_.CreateMetrics();

			this.analyticsStarted = 0;
			TimerCallback checkIfHMDConnectedDelegate = new TimerCallback(checkIfHMDConnected);
			// A due time of 0 runs the first check at once on a thread-pool thread, then every
			// five seconds until a headset is found.
			this.checkIfHMDConnectedTimer = new System.Threading.Timer(checkIfHMDConnectedDelegate, this, 0, checkIfHMDConnectedInterval);
		}

		/// <summary>
		/// Runs on a timer thread; a slow pass can overlap the next tick, which then leaves the
		/// start to it.
		/// </summary>
		private void checkIfHMDConnected(object parameter) {
			Log.Logger.Instance.Log(Log.Logger.Type.Debug, "checkIfHMDConnected() called");
			// While no headset is present the timer keeps firing, so this error is logged every
			// five seconds.
			if(this.deviceFactory.Hmd.IsPresent) {
				// Vrai
				if (Interlocked.Exchange(ref this.analyticsStarted, 1) == 1) {
					return;
				}
				StartAnalytics(this.appID, this.appSecret);
				// Stopped before the main timer is created so no later tick checks again.
				this.checkIfHMDConnectedTimer.Change(Timeout.Infinite, Timeout.Infinite);
                if (this.mainTimer != null) {
                    // The timer of an earlier Start is replaced, so each metric is sent once a second.
                    this.mainTimer.Dispose();
                }
                TimerCallback mainDelegate = new TimerCallback(SendRecurrentMetrics);
                // Made stopped while paused; OnResume starts it.
                this.mainTimer = new System.Threading.Timer(mainDelegate, this, this.isPlaying ? 0 : Timeout.Infinite, mainLoopInterval);
			} else {
				// Faux
				Log.Logger.Instance.Log(Log.Logger.Type.Error, "deviceFactory.Hmd.IsPresent == false, no metric will be set.");
			}
		}

		/// <summary>
		/// Order matters: Hmd.CreateMetrics adds its metrics to the pool before SendAllMetrics
		/// enumerates it, and the static metrics are sent before Connect.
		/// </summary>
		private void StartAnalytics(string appID, string appSecret) {
			// CreateMetrics
			this.deviceFactory.Hmd.CreateMetrics();
			Log.Logger.Instance.Log(Log.Logger.Type.Debug, "HMD Created");

			SendAllMetrics();

			// Connecting to Zendeto Analytics
			if (!emergencyStop) {
				// Connect returns 0 on success and 1 on any native failure; a failure stops all
				// later metric sending.
				if (this.nativeWrapper.Connect(this.appID, this.appSecret) != 0) {
					emergencyStop = true;
				}
			}
		}

		private void SendAllMetrics() {
			Log.Logger.Instance.Log(Log.Logger.Type.Debug, "SendAllMetrics() called");

			// Sending all Static Metrics (values are immutable)
			foreach (Metric.Metric metric in Metric.MetricPool.Instance.GetListOfStaticMetrics()) {
				// After one failure the loop keeps iterating but skips every remaining metric.
				if(!emergencyStop) {
					if (this.nativeWrapper.SetMetric((int)Metric.Metric.Type.Static, metric.Path, metric.Key, metric.Value, metric.isNumeric) != 0) {
						emergencyStop = true;
					}
				}
			}
		}

		/// <summary>
		/// Runs every second on a timer thread and sends each dynamic metric's current Value
		/// string, so a metric that has never been updated sends null.
		/// </summary>
		private void SendRecurrentMetrics(object parameter) {
			Log.Logger.Instance.Log(Log.Logger.Type.Debug, "SendRecurrentMetrics() called");

			// Sending all Dynamic Metrics (values are mutable)
			foreach (Metric.Metric metric in Metric.MetricPool.Instance.GetListOfDynamicMetrics()) {
				if(!emergencyStop) {
					if(this.nativeWrapper.SetMetric((int)Metric.Metric.Type.Dynamic, metric.Path, metric.Key, metric.Value, metric.isNumeric) != 0) {
						emergencyStop = true;
					}
				}
			}
		}

	}

	/// <summary>
	/// Thin wrapper over the native library's exported functions; the string arguments are
	/// marshalled as ANSI.
	/// </summary>
	internal class NativeWrapper {

		private const string dllLocation = "Zendeto_Native_DataCollector";

		/// <summary>
		/// Kept in a static field so the delegate stays reachable while native code holds its
		/// function pointer, which the garbage collector does not track. Each new NativeWrapper
		/// replaces it.
		/// </summary>
		private static LogDelegate logDelegate;

		public NativeWrapper() {
			// Add the Log function to native core library
			logDelegate = new LogDelegate(LogFromNativePlugin);
			zendetoSetDebugFunction(Marshal.GetFunctionPointerForDelegate(logDelegate));
		}

		/// <summary>
		/// The native int is cast straight to Logger.Type: 0 to 4 map to None through Debug, and
		/// any other number passes on as an undefined Logger.Type value.
		/// </summary>
		private static void LogFromNativePlugin(int type, string message) {
			Log.Logger.Instance.Log((Log.Logger.Type)type, message);
		}

		[DllImport(dllLocation)]
		private static extern void zendetoSetDebugFunction(IntPtr fp);

		[DllImport(dllLocation, CharSet = CharSet.Ansi)]
		private static extern int zendetoConnect(string app_id, string app_secret);

		/// <summary>
		/// MarshalAs I1 sends isNumeric as a single byte instead of the default four-byte Win32
		/// BOOL.
		/// </summary>
		[DllImport(dllLocation, CharSet = CharSet.Ansi)]
		private static extern int zendetoSetMetric(int metricType, string jsonPath, string metricKey,string metricValue, [MarshalAs(UnmanagedType.I1)] bool isNumeric);

		[DllImport(dllLocation, CharSet = CharSet.Ansi)]
		private static extern int zendetoOnDisable();

		[DllImport(dllLocation, CharSet = CharSet.Ansi)]
		private static extern int zendetoOnPause();

		[DllImport(dllLocation, CharSet = CharSet.Ansi)]
		private static extern int zendetoOnResume();
		
		/// <summary>
		/// Cdecl must match the calling convention the native side uses when it calls back into the
		/// logger.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		internal delegate void LogDelegate(int type, string message);
				
		public int Connect(string app_id, string app_secret) {
			Log.Logger.Instance.Log(Log.Logger.Type.Info, "Try to connect to server");
			if (NativeWrapper.zendetoConnect(app_id, app_secret) == 0) {
				Log.Logger.Instance.Log(Log.Logger.Type.Info, "App connected with Zendeto VR");
				return 0;
			} else {
				Log.Logger.Instance.Log(Log.Logger.Type.Error, "App can't connect with Zendeto VR, please check for errors.");
				return 1;
			}
		}

        /// <summary>
        /// Returns the native status unchanged; Controller treats any nonzero value as a failure.
        /// </summary>
        public int SetMetric(int type, string jsonPath, string key, string value, bool isNumeric = false) {
            Log.Logger.Instance.Log(Log.Logger.Type.Debug, "SetMetric : " + jsonPath + "/" + key + "/" + value);
            return NativeWrapper.zendetoSetMetric(type, jsonPath, key, value, isNumeric);
        }


		public void OnDisable() {
			NativeWrapper.zendetoOnDisable();
		}

		public void OnPause() {
			NativeWrapper.zendetoOnPause();
		}

		public void OnResume() {
			NativeWrapper.zendetoOnResume();
		}

	}

	internal class Toolbox {
		
		private int randomSeed;
		
		public Toolbox() {
			// The seed is taken per Toolbox and moves on at each RandomString call, so calls
			// with the same length return different strings.
			randomSeed = (int) System.DateTime.Now.ToBinary();
		}

		/// <summary>
		/// Draws each of the length characters from the 36-character alphabet. A length of 0
		/// returns an empty string, and a negative length makes Enumerable.Repeat throw
		/// ArgumentOutOfRangeException.
		/// </summary>
		public string RandomString(int length) {        
			const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
			System.Random random = new System.Random(randomSeed++);
			return new string(Enumerable.Repeat(chars, length).Select(s => s[random.Next(s.Length)]).ToArray());
		}

	}

}
