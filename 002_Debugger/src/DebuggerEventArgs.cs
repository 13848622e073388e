/*
 * Event argument types: a base type with no data, and a breakpoint variant that carries the
 * Breakpoint the event concerns.
 */
using System;

namespace Debugger
{
	[Serializable]
	public class DebuggerEventArgs : EventArgs
	{
		public DebuggerEventArgs() {}
	}

	[Serializable]
	public class BreakpointEventArgs : DebuggerEventArgs
	{
		private Breakpoint breakpoint;

		public Breakpoint Breakpoint 
        {
			get { return breakpoint; }
		}

		public BreakpointEventArgs(Breakpoint breakpoint)
		{
			this.breakpoint = breakpoint;
		}
	}
}
