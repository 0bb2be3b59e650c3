using System;
using System.Collections.Generic;

namespace Zendeto.Log {
	/// <summary>
	/// One log record; the timestamp is taken at construction with local time.
	/// </summary>
	internal class Log {
		
		private Logger.Type type;
		private string message;
		private DateTime timestamp;

		public Log(Logger.Type type, string message) {
			this.type = type;
			this.message = message;
			this.timestamp = System.DateTime.Now;
		}

		public Logger.Type Type {
			get {
				return this.type;
			}
		}

		public string Message {
			get {
				return this.message;
			}
		}

		public DateTime Timestamp {
			get {
				return this.timestamp;
			}
		}

	}

	internal class Logger {
		
		//Adding singleton pattern
		private static volatile Logger instance;
		private static object syncRoot = new System.Object();
		private List<Log> logs;
		private List<LoggerPlugin> loggerPlugins;

		/// <summary>
		/// None is the lowest level, so at this setting only messages of type None reach the plugins.
		/// </summary>
		private const Logger.Type LOG_LEVEL = Logger.Type.None;

		public enum Type {
			None = 0,
			Error = 1,
			Warning = 2,
			Info = 3,
			Debug = 4
		}

		private Logger() {
			loggerPlugins = new List<LoggerPlugin>();	
			logs = new List<Log>();
		}

		public static Logger Instance {
			get {
				if (instance == null) {
					lock (syncRoot) {
						if (instance == null) {
							instance = new Logger();
						}
					}
				}
				return instance;
			}
		}

		/// <summary>
		/// Keeps every message in the log list, and hands it to the plugins only when its type is
		/// within LOG_LEVEL.
		/// </summary>
		public void Log(Type type, string message) {
			lock (syncRoot) {
				logs.Add(new Log(type, message));
			}
			if (type <= LOG_LEVEL) {
				foreach (LoggerPlugin plugin in loggerPlugins) {
					plugin.Log(type, message);
				}
			}
		}
		
		public void AddPlugin(LoggerPlugin plugin) {
			loggerPlugins.Add(plugin);
		}

		/// <summary>
		/// Returns the live list, not a copy, so clearLogToSend empties what the caller holds.
		/// </summary>
		public List<Log> getLogToSend() {
			return logs;
		}

		public void clearLogToSend() {
			// Clear the logs history
			logs.Clear();
		}

	}

}
