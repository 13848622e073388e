/*
 * Carries one pin's I/O options and records, by property name in a string set, which options a
 * caller assigned. The *Setted flags let a consumer tell an explicit value from a default. Each
 * setter marks its option even when the value equals the default, and the set is never cleared.
 * Mode is the exception: it is stored but never recorded, and it has no Setted flag.
 */
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY6.IOPinMappings {
    internal class PinIOSetting {
        public PinIOSetting() {
        }

        PinMode mode;
        PinInputMode inputMode;
        PinOutputMode outputMode;
        OutputInitial initState;
        PinTriggerType trigger;
        /// <summary>
        /// OutputBusy and PullHighResist start at Hi and 68K without being marked set, so their
        /// Setted flags stay false until assigned. The other options start at their enum's zero
        /// value.
        /// </summary>
        PinOutputBusy busy = PinOutputBusy.Hi;
        PullHighR pullHighResist = PullHighR.R_68K;
        /// <summary>
        /// Keys here must match the strings the Setted properties test; a key spelled differently
        /// would leave its flag false.
        /// </summary>
        HashSet<string> settedOptions = new HashSet<string>();


        public PinMode Mode {
            get { return this.mode; }
            set {
                this.mode = value; // Don't do setted options!
            }
        }

        public PinInputMode InputMode {
            get { return this.inputMode; }
            set {
                this.inputMode = value; this.settedOptions.Add("InputMode");
            }
        }

        public PinOutputMode OutputMode {
            get { return this.outputMode; }
            set { this.outputMode = value; this.settedOptions.Add("OutputMode"); }
        }

        public OutputInitial OutputInitState {
            get { return this.initState; }
            set { this.initState = value; this.settedOptions.Add("OutputInitState"); }
        }

        public PinOutputBusy OutputBusy {
            get { return this.busy; }
            set { this.busy = value; this.settedOptions.Add("OutputBusy"); }
        }

        public PinTriggerType TriggerType {
            get { return this.trigger; }
            set { this.trigger = value; this.settedOptions.Add("TriggerType"); }
        }

        public PullHighR PullHighResist {
            get { return this.pullHighResist; }
            set { this.pullHighResist = value; this.settedOptions.Add("PullHighResist"); }
        }

        public bool InputModeSetted { get { return settedOptions.Contains("InputMode"); } }
        public bool TriggerTypeSetted { get { return settedOptions.Contains("TriggerType"); } }
        public bool OutputModeSetted { get { return settedOptions.Contains("OutputMode"); } }
        public bool OutputInitStateSetted { get { return settedOptions.Contains("OutputInitState"); } }
        public bool OutputBusySetted { get { return settedOptions.Contains("OutputBusy"); } }
        public bool PullHighResistSetted { get { return settedOptions.Contains("PullHighResist"); } }
    }
}
