// Stand-in for Unity's Debug: the log goes to standard output.
using System;

namespace UnityEngine
{
	public sealed class Debug
	{
		static void Write(string prefix, object message) => Console.WriteLine(prefix + (message?.ToString() ?? "Null"));
		/// <summary>
		/// Unity also keeps a stack trace with each entry; this writes only the text.
		/// </summary>
		public static void Log(object message) => Write("", message);
		public static void LogWarning(object message) => Write("Warning: ", message);
		public static void LogError(object message) => Write("Error: ", message);
		public static void LogException(Exception exception) => Write("Exception: ", exception);
	}
}
