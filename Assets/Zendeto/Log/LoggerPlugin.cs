/*
 * Contract for log outputs: each receives a message with its severity type.
 */
using System;

namespace Zendeto.Log
{
	internal interface LoggerPlugin
	{
		void Log(Logger.Type type, string message);
	}
}
