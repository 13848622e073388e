/*
 * Holds one pin's mode and electrical options and records which properties have ever been
 * assigned. Every setter adds its property name to a set, and the *Setted flags read that set.
 * Merging code uses those flags to tell user-chosen values from values that may be replaced by
 * defaults. Object initializers also go through the setters, so the presets in PinSettings mark
 * each field they assign.
 */
using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IxbeZo.IOPinMappings
{
    internal class PinIOSetting
    {
        public PinMode Mode
        {
            get { return this.mode; }
            set
            {
                this.mode = value;
                this.userSpecifiedSettings.Add("Mode");
            }
        }
        public PinInputMode InputMode
        {
            get { return this.inputMode; }
            set
            {
                this.inputMode = value;
                this.userSpecifiedSettings.Add("InputMode");
            }
        }
        public PinOutputMode OutputMode
        {
            get { return this.outputMode; }
            set
            {
                this.outputMode = value;
                this.userSpecifiedSettings.Add("OutputMode");
            }
        }
        public OutputInitial OutputInitState
        {
            get { return this.initState; }
            set
            {
                this.initState = value;
                this.userSpecifiedSettings.Add("OutputInitState");
            }
        }
        public PinOutputBusy OutputBusy
        {
            get { return this.busy; }
            set
            {
                this.busy = value;
                this.userSpecifiedSettings.Add("OutputBusy");
            }
        }
        public PinTriggerType TriggerType
        {
            get { return this.trigger; }
            set
            {
                this.trigger = value;
                this.userSpecifiedSettings.Add("TriggerType");
            }
        }
        public PullHighR PullHighResist
        {
            get { return this.pullHighResist; }
            set
            {
                this.pullHighResist = value;
                this.userSpecifiedSettings.Add("PullHighResist");
            }
        }

        /// <summary>
        /// A flag stays true once the property has been assigned, even when the value equals its
        /// default; nothing clears it. Mode has no flag.
        /// </summary>
        public bool InputModeSetted { get { return this.userSpecifiedSettings.Contains("InputMode"); } }
        public bool OutputModeSetted { get { return this.userSpecifiedSettings.Contains("OutputMode"); } }
        public bool OutputInitSetted { get { return this.userSpecifiedSettings.Contains("OutputInitState"); } }
        public bool OutputBusySetted { get { return this.userSpecifiedSettings.Contains("OutputBusy"); } }
        public bool TriggerTypeSetted { get { return this.userSpecifiedSettings.Contains("TriggerType"); } }
        public bool PullHighResistSetted { get { return this.userSpecifiedSettings.Contains("PullHighResist"); } }

        private PinMode mode;
        private PinInputMode inputMode;
        private PinOutputMode outputMode;
        private OutputInitial initState;
        private PinTriggerType trigger;
        /// <summary>
        /// Names of assigned properties; the strings must match the ones used by the *Setted
        /// getters.
        /// </summary>
        private HashSet<string> userSpecifiedSettings = new HashSet<string>();
        /// <summary>
        /// Unlike the other option fields, busy and pull-high start from explicit defaults rather
        /// than each enum's zero value.
        /// </summary>
        private PinOutputBusy busy = PinOutputBusy.Idle;
        private PullHighR pullHighResist = PullHighR.Ohm400K;
    }
}
