/*
 * Carries one pin's port and Feet, fixed by the constructor, plus the mode, input, trigger, output
 * and pull-high settings that pin option objects write into it after it is created.
 */
using Quaneno.Core;

namespace Quaneno.QCode.Compiler
{
    /// <summary>
    /// Settings of one I/O pin, as the I/O section sets them.
    /// </summary>
    internal class Pin
    {
        public Pin(MicronPort port, int feet)
        {
            this.Port = port;
            this.Feet = feet;
        }

        public MicronPort Port { get; private set; }

        public int Feet { get; private set; }

        /// <summary>
        /// Rebuilt from Port and Feet on every read, so it cannot drift from them.
        /// </summary>
        public PinName Name
        {
            get { return PinName.Get(this.Port, this.Feet); }
        }

        public PinMode Mode { get; set; }

        public PinInputMode InputMode { get; set; }

        public bool HighTrigger { get; set; }

        public PinOutputMode OutputMode { get; set; }

        public OutputInitial OutputInitState { get; set; }

        public bool OutputBusyLow { get; set; }

        public PullHighR PullHighResist { get; set; }
    }
}
