using System;
using System.Diagnostics;
using System.Reflection;

namespace Alvovio.Diag.Framework
{
    /// <summary>
	/// Provides additional methods on the DebugLog class.
	/// These are used to write trace messages to the console.
    /// </summary>
	public static class ConsoleExtensions
    {
		/// <summary>
		/// Logs a method entry line for the calling stack frame.
		/// </summary>
		/// <param name="log"></param>
		/// <example>
		/// public void MethodName() {
		///   log.LogMethodEntry();
		/// }
		/// </example>
		public static void LogMethodEntry(this DebugLog log)
        {
            // Frame 1 is the caller of LogMethodEntry. Output looks like MyClass::MyMethod
            // [Start], using the short type name, unlike the full name in DebugLog.Write.
            StackFrame stackFrame = new StackFrame(1);
            MethodBase methodBase = stackFrame.GetMethod();
            if (methodBase != null)
            {
				// Writes to the console only; the log file and IsWriting play no part.
				Console.WriteLine(string.Format(string.Format(@"{0}::{1} [Start]", methodBase.ReflectedType.Name, methodBase.Name), new object[0]));
            }
        }

		/// <summary>
		/// Logs a method exit line for the calling stack frame.
		/// </summary>
        public static void LogMethodExit(this DebugLog log)
        {
            StackFrame stackFrame = new StackFrame(1);
            MethodBase methodBase = stackFrame.GetMethod();
            if (methodBase != null)
            {
				Console.WriteLine(string.Format(string.Format(@"{0}::{1} [Exit]", methodBase.ReflectedType.Name, methodBase.Name), new object[0]));
            }
        }

		/// <summary>
		/// Writes a block of text to the console.
		/// </summary>
		/// <param name="log"></param>
		/// <param name="message"></param>
		public static void Log(this DebugLog log, string message)
        {
			Console.WriteLine(message);
        }
    }
}
