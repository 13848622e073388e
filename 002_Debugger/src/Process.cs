/*
 * Defines an empty Process type and the serializable event arguments that carry one Process to
 * handlers.
 */
using System;

namespace Debugger
{
    public class Process
    {
    }

    [Serializable]
    public class ProcessEventArgs : DebuggerEventArgs
    {
        private Process process;

        public Process Process
        {
            get { return process; }
        }

        public ProcessEventArgs(Process process)
        {
            this.process = process;
        }

    }
}
