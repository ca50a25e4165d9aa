// Stand-in for UnityEngine.Debug: the log to standard output.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) => Write("", message);
		/// <summary>
		/// Unlike Unity, the context object is ignored.
		/// </summary>
		public static void Log(object message, Object context) => Write("", message);
		public static void LogWarning(object message) => Write("[warning] ", message);
		public static void LogWarning(object message, Object context) => Write("[warning] ", message);
		public static void LogError(object message) => Write("[error] ", message);
		public static void LogError(object message, Object context) => Write("[error] ", message);
		public static void LogException(Exception e) => Write("[exception] ", e);

		static readonly object s_Lock = new object();
		static void Write(string prefix, object message)
		{
			lock (s_Lock) Console.Out.WriteLine(prefix + (message ?? "Null"));
		}
	}
}
