/*
 * Lists the option values a pin may take, chosen first by the pin's Usage and then by the option
 * asked for. Each list is built fresh on every call through the injected PinOptionFactory, so the
 * factory decides what each value object holds. Any usage and option pair with no matching branch
 * falls through to an empty array rather than null, so callers can enumerate the result without
 * checking it first.
 */
using System.Collections.Generic;
using Quaneno.QCode.Explorer;
using Quaneno.Core;
using Quaneno.QCode;

namespace Quaneno.QCode.Compiler.VALRATRA.Explorers
{
    /// <summary>
    /// Pin description whose constructor passes port and feet to AbstractPinInfo and keeps the
    /// factory used to build option values.
    /// </summary>
    class NY7PinInfo:AbstractPinInfo
    {
        /// <summary>
        /// Factory for every QCodePinOption returned below; set once in the constructor and read on
        /// each AvailableValues call.
        /// </summary>
        PinOptionFactory valueCreator;
        internal NY7PinInfo(MicronPort port, int feet,PinOptionFactory valueCreator) : base(port, feet)
        {
            this.valueCreator = valueCreator;
        }

        /// <summary>
        /// Returns the allowed values for one option under the current Usage. For example, a
        /// DIRECT_OUTPUT pin asked for OUTPUT_CURRENT gets three values, while the same request on
        /// a DIRECT_INPUT pin matches no case and gets the empty array at the end.
        /// </summary>
        public override IEnumerable<QCodePinOption> AvailableValues(PinOptionId option)
        {
            // Direct input offers input mode, trigger edge and pull-high resistor choices; output
            // options match no case here.
            if (Usage == NY7SpecialUsage.DIRECT_INPUT)
            {
                switch (option)
                {
                    case PinOptionId.INPUT_MODE:
                        return new QCodePinOption[]
                        {
                            valueCreator.CreateInputMode(PinInputMode.HIGH_IMPEDANCE_INPUT),
                            valueCreator.CreateInputMode(PinInputMode.PULLUP_INPUT),
                            valueCreator.CreateInputMode(PinInputMode.CAPTURE_PINSTATUS_ONLY)                            
                        };
                    case PinOptionId.TRIGGER_TYPE:
                        return new QCodePinOption[]
                        {
                            valueCreator.CreateTriggerMode(PinTriggerType.FALLING),
                            valueCreator.CreateTriggerMode(PinTriggerType.RISING)                            
                        };
                    case PinOptionId.INNER_RESISTER_USED:
                        return new QCodePinOption[]
                        {
                            valueCreator.CreatePullHighResistor(PullHighR.USE),
                            valueCreator.CreatePullHighResistor(PullHighR.UNUSE)                            
                        };
                }
            }
            else if (Usage == NY7SpecialUsage.DIRECT_OUTPUT)
            {
                // Direct output offers initial level, drive current and busy-output choices; input
                // options match no case here.
                switch (option)
                {
                    case PinOptionId.INITIAL_VALUE:
                        return new QCodePinOption[]
                        {
                            valueCreator.CreateOutputInitial(OutputInitial.HIGH),
                            valueCreator.CreateOutputInitial(OutputInitial.LOW)
                        };
                    case PinOptionId.OUTPUT_CURRENT:
                        return new QCodePinOption[]
                        {
                            valueCreator.CreateOutputCurrent(MicronPinOutputType.NORMAL),
                            valueCreator.CreateOutputCurrent(MicronPinOutputType.HIGH),
                            valueCreator.CreateOutputCurrent(MicronPinOutputType.REVERSE)
                        };
                    case PinOptionId.OUTPUT_BUSY:
                        return new QCodePinOption[]
                        {
                            valueCreator.CreateOutputBusy(PinOutputBusy.USE),
                            valueCreator.CreateOutputBusy(PinOutputBusy.UNUSE)
                        };
                }
            }
            else if (Usage == NY7SpecialUsage.IR_TX)
            {
                // IR transmit offers only NORMAL and HIGH current, leaving out REVERSE, plus the
                // initial level; every other option returns empty.
                switch (option)
                {
                    case PinOptionId.OUTPUT_CURRENT:
                        return new QCodePinOption[]
                        {
                            valueCreator.CreateOutputCurrent(MicronPinOutputType.NORMAL),
                            valueCreator.CreateOutputCurrent(MicronPinOutputType.HIGH),
                        };
                    case PinOptionId.INITIAL_VALUE:
                        return new QCodePinOption[]
                        {
                            valueCreator.CreateOutputInitial(OutputInitial.HIGH),
                            valueCreator.CreateOutputInitial(OutputInitial.LOW)
                        };
                }
            }else if (Usage == NY7SpecialUsage.RESET)
            {
                // Reset reuses the direct-input mode and resistor lists but has no TRIGGER_TYPE
                // case, so that option returns empty for this usage.
                switch (option)
                {
                    case PinOptionId.INPUT_MODE:
                        return new QCodePinOption[]
                        {
                            valueCreator.CreateInputMode(PinInputMode.HIGH_IMPEDANCE_INPUT),
                            valueCreator.CreateInputMode(PinInputMode.PULLUP_INPUT),
                            valueCreator.CreateInputMode(PinInputMode.CAPTURE_PINSTATUS_ONLY)                            
                        };
                    case PinOptionId.INNER_RESISTER_USED:
                        return new QCodePinOption[]
                        {
                            valueCreator.CreatePullHighResistor(PullHighR.USE),
                            valueCreator.CreatePullHighResistor(PullHighR.UNUSE)                            
                        };
                }

            }
            // Shared fallback for any usage or option not matched above: a zero-length array,
            // never null.
            return new QCodePinOption[0];
        }
    }
}
