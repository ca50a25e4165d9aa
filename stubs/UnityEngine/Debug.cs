// Stand-in for UnityEngine.Debug: the log to standard output.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) => Write("", message);
		public static void Log(object message, Object context) => Write("", message);
		public static void LogWarning(object message) => Write("[warning] ", message);
		public static void LogWarning(object message, Object context) => Write("[warning] ", message);
		public static void LogError(object message) => Write("[error] ", message);
		public static void LogError(object message, Object context) => Write("[error] ", message);
		public static void LogException(Exception e) => Write("[exception] ", e);
		public static void LogFormat(string format, params object[] args) => Write("", string.Format(format, args));
		public static void LogWarningFormat(string format, params object[] args) => Write("[warning] ", string.Format(format, args));
		public static void LogErrorFormat(string format, params object[] args) => Write("[error] ", string.Format(format, args));
		public static void Assert(bool condition) { if (!condition) Write("[error] ", "Assertion failed"); }
		public static void Assert(bool condition, object message) { if (!condition) Write("[error] ", message); }
		public static void Break() { }

		static readonly object s_Lock = new object();
		static void Write(string prefix, object message)
		{
			lock (s_Lock) Console.Out.WriteLine(prefix + (message ?? "Null"));
		}
	}
}
