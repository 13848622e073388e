using System.Collections.Generic;
using Miviria.ValneBex.Debugging;

namespace Miviria.ValneBex.Gui.Pads
{
    /// <summary>
    /// Base of the debugger's pads: it takes the current debugger, builds the pad's controls and
    /// keeps the pad in the list that RefreshAllPads refreshes.
    /// </summary>
    public abstract class DebuggerPad : AbstractPadContent
    {
        private static readonly List<DebuggerPad> AllPads = new List<DebuggerPad>();

        /// <summary>
        /// The current debugger; null until one exists.
        /// </summary>
        protected IDebugger debugger;

        protected DebuggerPad()
        {
            debugger = DebuggerService.CurrentDebugger;
            InitializeComponents();
            lock (AllPads)
            {
                AllPads.Add(this);
            }
        }

        protected abstract void InitializeComponents();

        /// <summary>
        /// Reads the pad's values again.
        /// </summary>
        public virtual void RefreshPad()
        {
        }

        /// <summary>
        /// Refreshes every debugger pad, e.g. after a value was written to the device.
        /// </summary>
        protected static void RefreshAllPads()
        {
            DebuggerPad[] pads;
            lock (AllPads)
            {
                pads = AllPads.ToArray();
            }
            foreach (DebuggerPad pad in pads)
            {
                pad.RefreshPad();
            }
        }

        public override void Dispose()
        {
            lock (AllPads)
            {
                AllPads.Remove(this);
            }
            base.Dispose();
        }
    }
}
