/*
 * Debugger exception types: a general one with the usual three constructors, and one for an exited
 * process whose message includes the process name when one is given.
 */
using System;


namespace Debugger
{
	public class DebuggerException : Exception
	{
		public DebuggerException() {}
		public DebuggerException (string message) : base(message) {}
		public DebuggerException(string message, Exception inner) : base(message, inner) {}
	}

	public class ProcessExitedException : DebuggerException
	{
		private string processName;

		public string ProcessName {
			get {
				return processName;
			}
		}
		public ProcessExitedException() : base("Process exited") {}
		public ProcessExitedException (string processName) : base(string.Format("Process '{0}' exited.", processName)) {
			this.processName = processName;
		}
	}
}
