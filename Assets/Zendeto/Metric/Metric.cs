/*
 * Defines the metric values that the controller sends and the singleton pool that holds them. Each
 * metric is a path, a key and a string value with an isNumeric flag. ImmutableMetric gets its
 * value once, while MutableMetric gets it through Update from a string, integer or real value
 * container. MetricPool sorts added metrics into a static list, sent once after the headset check,
 * and a dynamic list, sent each second.
 */
using System;
using System.Collections.Generic;

namespace Zendeto.Metric {
	internal abstract class Metric {

		protected string path;
		protected string key;
		protected string value;
		/// <summary>
		/// Controller reads this public field directly; the IsNumeric property returns the same
		/// value.
		/// </summary>
		public bool isNumeric;

		public enum Type {
			Static = 0,
			Dynamic = 1
		}

		public Metric(string path, string key) {
			this.path = path;
			this.key = key;
		}

		public string Path {
			get {
				return this.path;
			}
		}

		public string Key {
			get {
				return this.key;
			}
		}

		public virtual string Value {
			get {
				return this.value;
			}
		}

		/// <summary>
		/// The base returns 0, and no class here overrides it.
		/// </summary>
		public virtual int ValueInt {
			get {
				return 0;
			}
		}

		public virtual bool IsNumeric {
			get {
				return this.isNumeric;
			}
		}

	}

	internal class EventContainer {
		
	}

	internal class ImmutableMetric : Metric {

		public ImmutableMetric(string path, string key, string value)
			: base(path, key) {
			this.value = value;
		}

	}

	internal class IntegerValueContainer : ValueContainer {

		private int value;

		public IntegerValueContainer(int value)
		{
			this.value = value ;
		}

		public int Value {
			get {
				return this.value;
			}
		}

	}

	internal class LogMetric : Metric {

		public LogMetric(string path, string key, string value)
			: base(path, key) {
			this.value = value;
		}
	}

	/// <summary>
	/// A metric whose value changes; Update takes the new value, and it matches UpdateMetricHandler
	/// so that it can listen to a value source.
	/// </summary>
	internal class MutableMetric : Metric {

		public MutableMetric(string path, string key)
			: base(path, key) {
		}

		/// <summary>
		/// Values are stored as strings. Integer and real inputs also set isNumeric, which stays
		/// true even if a later string arrives. Any other container type leaves the metric
		/// unchanged, and Value is null until the first Update.
		/// </summary>
		public void Update(object sender, ValueContainer e) {
			if (e is StringValueContainer) {
				this.value = ((StringValueContainer) e).Value;
			} else if (e is IntegerValueContainer) {
				this.value = ((IntegerValueContainer) e).Value.ToString();
				this.isNumeric = true;
			} else if (e is RealValueContainer) {
				// The invariant culture keeps the decimal point, so 0.25f becomes "0.25" on every
				// locale.
				this.value = ((RealValueContainer) e).Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
				this.isNumeric = true;
			}
		}

	}

	internal class MetricPool {

		private List<Metric> staticMetrics;
		private List<Metric> dynamicMetrics;
		private static volatile MetricPool instance;
		private static object syncRoot = new System.Object();

		private MetricPool() {
			this.staticMetrics = new List<Metric>();
			this.dynamicMetrics = new List<Metric>();
		}

		public static MetricPool Instance {
			get {
				if (instance == null) {
					lock (syncRoot) {
						if (instance == null) {
							instance = new MetricPool();
						}
					}
				}
				return instance;
			}
		}

		/// <summary>
		/// The checks are independent. RealAverageMetric passes as MutableMetric and goes to the
		/// dynamic list, LogMetric also goes there, and a metric of any other type is not stored.
		/// </summary>
		public void AddMetric(Metric metric) {
			Log.Logger.Instance.Log(Log.Logger.Type.Debug, "AddMetric");
			if (metric is ImmutableMetric) {
				Log.Logger.Instance.Log(Log.Logger.Type.Debug, "Add STATIC Metric");
				this.staticMetrics.Add(metric);
			}
			if (metric is MutableMetric) {
				Log.Logger.Instance.Log(Log.Logger.Type.Debug, "Add DYNAMIC Metric");
				this.dynamicMetrics.Add(metric);
			}
			if (metric is LogMetric) {
				Log.Logger.Instance.Log(Log.Logger.Type.Debug, "Add Log Metric");
				this.dynamicMetrics.Add(metric);
			}
		}

		public IList<Metric> GetListOfDynamicMetrics() {
			Log.Logger.Instance.Log(Log.Logger.Type.Debug, "GetListOfDynamicMetrics");
			// AsReadOnly wraps the live list rather than copying it, so metrics added later appear
			// in the next enumeration.
			return this.dynamicMetrics.AsReadOnly();
		}

		public IList<Metric> GetListOfStaticMetrics() {
			Log.Logger.Instance.Log(Log.Logger.Type.Debug, "GetListOfStaticMetrics");
			return this.staticMetrics.AsReadOnly();
		}

	}

	internal class RealAverageMetric : MutableMetric {

		public RealAverageMetric(string path, string key)
			: base(path, key) {
		}

	}

	internal class RealValueContainer : ValueContainer {

		private float value;

		public RealValueContainer(float value)
		{
			this.value = value ;
		}

		public float Value {
			get {
				return this.value;
			}
		}

	}

	internal class StringValueContainer : ValueContainer {

		private string value;

		public StringValueContainer(string value)
		{
			this.value = value ;
		}

		public string Value {
			get {
				return this.value;
			}
		}

	}

	/// <summary>
	/// Derives from EventArgs, which gives UpdateMetricHandler the standard (sender, args) event
	/// signature. Each concrete container carries one typed Value.
	/// </summary>
	internal abstract class ValueContainer : EventArgs {

		public delegate void UpdateMetricHandler(object sender, ValueContainer e);

		protected ValueContainer() {

		}

	}

}
