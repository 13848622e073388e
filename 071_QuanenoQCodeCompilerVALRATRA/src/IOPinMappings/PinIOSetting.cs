/*
 * Carries one pin's IO options and remembers which of them were explicitly assigned. Each option
 * setter except Mode records the option's name in a set. The matching Setted property reports
 * whether that name is present, so a consumer can tell a deliberately chosen value from a field
 * default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.VALRATRA.IOPinMappings
{
    /// <summary>
    /// user IO pin setting.
    /// </summary>
    class PinIOSetting
    {
        /// <summary>
        /// Names added by the setters; a name stays once added, and setting the same value again
        /// still counts as set.
        /// </summary>
        HashSet<string> settedOptions = new HashSet<string>();

        PinMode mode;

        PinInputMode inputMode;

        PinOutputMode outputMode;

        /// <summary>
        /// Busy and pull-high start at Enable, yet their Setted flags stay false until a setter
        /// runs, so the starting Enable does not count as an explicit choice.
        /// </summary>
        PinOutputBusy busy = PinOutputBusy.Enable;

        OutputInitial initState;

        PinTriggerType trigger;

        PullHighR pullHighResist = PullHighR.Enable;

        NY9TOutputType ny9tOutputType;

        NY9TOutputMode ny9tOutputMode;

        public PinIOSetting()
        {
        }

        /// <summary>
        /// Mode alone records nothing in settedOptions and has no Setted flag.
        /// </summary>
        public PinMode Mode
        {
            get
            {
                return mode;
            }
            set
            {
                mode = value;
            }
        }

        public PinInputMode InputMode
        {
            get
            {
                return inputMode;
            }
            set
            {
                inputMode = value;
                // The string must match the one tested by InputModeSetted; the literals pair up
                // the same way for every tracked option.
                settedOptions.Add("InputMode");
            }
        }

        public PinOutputMode OutputMode
        {
            get
            {
                return outputMode;
            }
            set
            {
                outputMode = value;
                settedOptions.Add("OutputMode");
            }
        }

        public OutputInitial OutputInitState
        {
            get
            {
                return initState;
            }
            set
            {
                initState = value;
                settedOptions.Add("OutputInitState");
            }
        }

        public PinOutputBusy OutputBusy
        {
            get
            {
                return busy;
            }
            set
            {
                busy = value;
                settedOptions.Add("OutputBusy");
            }
        }

        public PinTriggerType TriggerType
        {
            get
            {
                return trigger;
            }
            set
            {
                trigger = value;
                settedOptions.Add("TriggerType");
            }
        }

        public PullHighR PullHighResist
        {
            get
            {
                return pullHighResist;
            }
            set
            {
                pullHighResist = value;
                settedOptions.Add("PullHighResist");
            }
        }

        public NY9TOutputType NY9TOutputType
        {
            get
            {
                return ny9tOutputType;
            }
            set
            {
                ny9tOutputType = value;
                settedOptions.Add("NY9TOutputType");
            }
        }

        public NY9TOutputMode NY9TOutputMode
        {
            get
            {
                return ny9tOutputMode;
            }
            set
            {
                ny9tOutputMode = value;
                settedOptions.Add("NY9TOutputMode");
            }
        }

        /// <summary>
        /// Object initializers go through the setters too, so a preset written with InputMode in
        /// its initializer reports InputModeSetted as true.
        /// </summary>
        public bool InputModeSetted { get { return settedOptions.Contains("InputMode"); } }

        public bool TriggerTypeSetted { get { return settedOptions.Contains("TriggerType"); } }

        public bool OutputModeSetted{ get { return settedOptions.Contains("OutputMode"); } }

        public bool OutputInitStateSetted { get { return settedOptions.Contains("OutputInitState"); } }

        public bool OutputBusySetted { get { return settedOptions.Contains("OutputBusy"); } }

        public bool PullHighResistSetted { get { return settedOptions.Contains("PullHighResist"); } }

        public bool NY9TOutputTypeSetted { get { return settedOptions.Contains("NY9TOutputType"); } }

        public bool NY9TOutputModeSetted { get { return settedOptions.Contains("NY9TOutputMode"); } }
    }
}
