/*
 * Describes one NY6 pin and answers which option values the pin offers under its current usage.
 * NY6UserIoInfo builds one instance per chip pin and passes in the port, the feet number and a
 * PinOptionFactory that all pins share. AvailableValues branches first on the Usage inherited from
 * the base class, then on the requested option, and builds each value through that factory. Any
 * usage and option pair it does not cover yields an empty array.
 */
using Quaneno.Core;
using Quaneno.QCode.Explorer;
using Quaneno.QCode.Syntax;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY6.Explorers
{
    /// <summary>
    /// Port and feet go to the AbstractPinInfo constructor; this subclass adds only the NY6 table
    /// of option values per usage.
    /// </summary>
    class NY6PinInfo : AbstractPinInfo
    {
        /// <summary>
        /// Builds every QCodePinOption this pin returns; it is set once in the constructor and may
        /// be shared with other pins.
        /// </summary>
        private PinOptionFactory valueCreator;

        internal NY6PinInfo(MicronPort port, int feet, PinOptionFactory valueCreator)
            : base(port: port, feet: feet)
        {
            this.valueCreator = valueCreator;
        }

        /// <summary>
        /// Builds a new array on each call, so callers can keep or change it without affecting
        /// later calls; within each array the values come in the order the factory calls are
        /// written.
        /// </summary>
        public override IEnumerable<QCodePinOption> AvailableValues(PinOptionId option)
        {
            // Usage is read on every call, so the result follows whatever usage is current; usages
            // with no branch here, such as MATRIX_INPUT, MATRIX_OUTPUT, IR_RX or OSCILLATOR, fall
            // through to the empty result.
            if (this.Usage == NY6SpecialUsage.DIRECT_INPUT)
            {
                if (option == PinOptionId.InputMode)
                {
                    return new QCodePinOption[]
                    {
                        valueCreator.CreateInputMode(PinInputMode.Pull_High),
                        valueCreator.CreateInputMode(PinInputMode.Pull_Low),
                        valueCreator.CreateInputMode(PinInputMode.Floating)
                    };
                }
                else if (option == PinOptionId.TriggerType)
                {
                    return new QCodePinOption[]
                    {
                        valueCreator.CreateTriggerMode(PinTriggerType.Push),
                        valueCreator.CreateTriggerMode(PinTriggerType.Flash),
                    };
                }
                else if (option == PinOptionId.PullHighResistor)
                {
                    return new QCodePinOption[]
                    {
                        valueCreator.CreatePullHighResistor(PullHighR.Enabled),
                        valueCreator.CreatePullHighResistor(PullHighR.Disable)
                    };
                }
            }
            else if (this.Usage == NY6SpecialUsage.DIRECT_OUTPUT)
            {
                if (option == PinOptionId.OutputInitial)
                {
                    return new QCodePinOption[]
                    {
                        valueCreator.CreateOutputInitial(OutputInitial.Enable),
                        valueCreator.CreateOutputInitial(OutputInitial.Disable)
                    };
                }
                else if (option == PinOptionId.OutputCurrent)
                {
                    // DIRECT_OUTPUT offers three current types; the IR_TX branch below offers the
                    // same option without PushPull.
                    return new QCodePinOption[]
                    {
                        valueCreator.CreateOutputCurrent(MicronPinOutputType.Weak),
                        valueCreator.CreateOutputCurrent(MicronPinOutputType.Strong),
                        valueCreator.CreateOutputCurrent(MicronPinOutputType.PushPull),
                    };
                }
                else if (option == PinOptionId.OutputBusyMode)
                {
                    return new QCodePinOption[]
                    {
                        valueCreator.CreateOutputBusy(PinOutputBusy.Busy_1),
                        valueCreator.CreateOutputBusy(PinOutputBusy.Busy_2)
                    };
                }
            }
            else if (this.Usage == NY6SpecialUsage.IR_TX)
            {
                // An IR_TX pin answers only OutputCurrent and OutputInitial; asking it for
                // OutputBusyMode, for example, falls through to the empty array.
                if (option == PinOptionId.OutputCurrent)
                {
                    return new QCodePinOption[]
                    {
                        valueCreator.CreateOutputCurrent(MicronPinOutputType.Weak),
                        valueCreator.CreateOutputCurrent(MicronPinOutputType.Strong)
                    };
                }
                else if (option == PinOptionId.OutputInitial)
                {
                    return new QCodePinOption[]
                    {
                        valueCreator.CreateOutputInitial(OutputInitial.Enable),
                        valueCreator.CreateOutputInitial(OutputInitial.Disable)
                    };
                }
            }
            else if (this.Usage == NY6SpecialUsage.RESET)
            {
                // RESET shares the input mode and pull-high choices of DIRECT_INPUT but has no
                // TriggerType, so asking for that returns empty.
                if (option == PinOptionId.InputMode)
                {
                    return new QCodePinOption[]
                    {
                        valueCreator.CreateInputMode(PinInputMode.Pull_High),
                        valueCreator.CreateInputMode(PinInputMode.Pull_Low),
                        valueCreator.CreateInputMode(PinInputMode.Floating)
                    };
                }
                else if (option == PinOptionId.PullHighResistor)
                {
                    return new QCodePinOption[]
                    {
                        valueCreator.CreatePullHighResistor(PullHighR.Enabled),
                        valueCreator.CreatePullHighResistor(PullHighR.Disable)
                    };
                }
            }
            
            // Reached for every pair not matched above, such as DIRECT_INPUT with OutputCurrent;
            // callers get an empty sequence, never null.
            return new QCodePinOption[0];
        }
    }
}
