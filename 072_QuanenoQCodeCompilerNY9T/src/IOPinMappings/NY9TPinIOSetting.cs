/*
 * Holds one pin's IO configuration as mutable properties, each starting at a default or an
 * "unknown" value. OutputMode and PullHighResist record, through flags exposed as OutputModeSetted
 * and PullHighResistSetted, whether they were ever assigned. Merge overlays another setting onto
 * this one, copying only fields that differ from their defaults.
 */
using System;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY9T.IOPinMappings
{
    internal class NY9TPinIOSetting
    {
        public NY9TPinMode PinMode { get; set; }
        private PinOutputMode outputMode = PinOutputMode.N_CHANNEL_OPEN_DRAIN;
        /// <summary>
        /// Becomes true on any assignment through OutputMode, even one that assigns the default
        /// N_CHANNEL_OPEN_DRAIN. Nothing in the class sets it back to false.
        /// </summary>
        private Boolean outputModeSetted = false;
        public PinInputMode InputMode { get; set; } = PinInputMode.PULLHIGH_RESISTOR;
        public OutputInitial OutputInitState { get; set; } = OutputInitial.DEFAULT;
        public PinOutputBusy OutputBusy { get; set; } = PinOutputBusy.DEFAULT;
        public PinTriggerType TriggerType { get; set; } = PinTriggerType.NONE;
        private PullHighR pullHighResist = PullHighR.R_UNKNOWN;
        /// <summary>
        /// Becomes true on any assignment through PullHighResist, including R_UNKNOWN, and never
        /// returns to false.
        /// </summary>
        private Boolean pullHighResistSetted = false;
        public PinOutputType OutputType { get; set; } = PinOutputType.UNKNOWN;
        public PinConnectType ConnectType { get; set; } = PinConnectType.UNKNOWN;
        public SpecialUsage Usage { get; set; } = SpecialUsage.NONE;
        public PinDirection Direction { get; set; } = PinDirection.UNKNOWN;
        public PinOutputMode OutputMode
        {
            get { return this.outputMode; }
            set
            {
                this.outputMode = value;
                this.outputModeSetted = true;
            }
        }

        public bool OutputModeSetted
        {
            get
            {
                return this.outputModeSetted;
            }
        }

        public PullHighR PullHighResist
        {
            get { return this.pullHighResist; }
            set
            {
                this.pullHighResist = value;
                this.pullHighResistSetted = true;
            }
        }

        public bool PullHighResistSetted
        {
            get
            {
                return this.pullHighResistSetted;
            }
        }

        public NY9TPinIOSetting()
        {

        }

        /// <summary>
        /// Each field of rhs is copied only when it differs from that field's default, so defaults
        /// in rhs never overwrite this object. As a result, rhs cannot restore a default: an rhs
        /// with OutputMode N_CHANNEL_OPEN_DRAIN or InputMode PULLHIGH_RESISTOR leaves the current
        /// mode unchanged. PinMode and Direction are not merged. Copies into PullHighResist and
        /// OutputMode go through their setters and so set their flags.
        /// </summary>
        public void Merge(NY9TPinIOSetting rhs)
        {
            if (rhs.TriggerType != PinTriggerType.NONE)
            {
                TriggerType = rhs.TriggerType;
            }
            if (rhs.PullHighResist != PullHighR.R_UNKNOWN)
            {
                PullHighResist = rhs.PullHighResist;
            }
            if (rhs.OutputType != PinOutputType.UNKNOWN)
            {
                OutputType = rhs.OutputType;
            }
            if (rhs.OutputMode != PinOutputMode.N_CHANNEL_OPEN_DRAIN)
            {
                OutputMode = rhs.OutputMode;
            }
            if (rhs.OutputInitState != OutputInitial.DEFAULT)
            {
                OutputInitState = rhs.OutputInitState;
            }
            if (rhs.OutputBusy != PinOutputBusy.DEFAULT)
            {
                OutputBusy = rhs.OutputBusy;
            }
            if (rhs.ConnectType != PinConnectType.UNKNOWN)
            {
                ConnectType = rhs.ConnectType;
            }
            if (!rhs.Usage.Equals(SpecialUsage.NONE))
            {
                Usage = rhs.Usage;
            }
            if (rhs.InputMode != PinInputMode.PULLHIGH_RESISTOR)
            {
                InputMode = rhs.InputMode;
            }
        }
    }
}
