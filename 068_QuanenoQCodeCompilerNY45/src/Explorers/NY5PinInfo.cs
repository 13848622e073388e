/*
 * Describes one pin and answers which option values a user may pick for it, based on the usage
 * currently set on the pin. AvailableValues switches first on Usage and then on the requested
 * option, and builds each choice through the PinOptionFactory passed in by the owner. Combinations
 * of usage and option that are not listed yield an empty array rather than null. This covers every
 * usage other than direct input, direct output, IR transmit and reset, so callers can enumerate
 * the result without a check. Open-drain support only widens the input modes of a direct input
 * pin.
 */
namespace Quaneno.QCode.Compiler.NY45.Explorers
{
    using Quaneno.Core;
    using Quaneno.QCode;
    using Quaneno.QCode.Explorer;
    using System.Collections.Generic;

    class NY5PinInfo : AbstractPinInfo
    {
        /// <summary>
        /// Supplied by the owner, and NY5UserIoInfo shares one instance across all its pins. It is
        /// used only to build option values.
        /// </summary>
        private PinOptionFactory valueCreator;

        /// <summary>
        /// False until set. NY5UserIoInfo sets it when the chip body supports open drain.
        /// </summary>
        private bool supportsOpenDrain;

        internal NY5PinInfo(MicronPort port, int feet, PinOptionFactory valueCreator)
            : base(port, feet)
        {
            this.valueCreator = valueCreator;
        }

        public bool SupportsOpenDrain
        {
            get { return this.supportsOpenDrain; }
            set { this.supportsOpenDrain = value; }
        }

        /// <summary>
        /// A new array is built on each call. The result depends on Usage at the time of the call,
        /// so changing Usage changes what is offered.
        /// </summary>
        public override IEnumerable<QCodePinOption> AvailableValues(PinOptionId option)
        {
            if (Usage == NY45SpecialUsage.DIRECT_INPUT)
            {
                switch (option)
                {
                    case PinOptionId.InputMode: 
                        // With open-drain support, GPInputStateOfOpenDrain is added after the
                        // three modes that are offered without it.
                        if (supportsOpenDrain)
                            return new[] 
                            {
                                valueCreator.CreateInputMode(PinInputMode.GPInputStateOfPull), 
                                valueCreator.CreateInputMode(PinInputMode.INPUTStateOfPull), 
                                valueCreator.CreateInputMode(PinInputMode.INPUTStateOfOpenDrain),
                                valueCreator.CreateInputMode(PinInputMode.GPInputStateOfOpenDrain),
                            };
                        // INPUTStateOfOpenDrain is offered even without open-drain support. Only
                        // GPInputStateOfOpenDrain depends on the flag.
                        return new[] 
                            {
                                valueCreator.CreateInputMode(PinInputMode.GPInputStateOfPull), 
                                valueCreator.CreateInputMode(PinInputMode.INPUTStateOfPull), 
                                valueCreator.CreateInputMode(PinInputMode.INPUTStateOfOpenDrain),
                            };                        
                    // Every direct input pin offers HOLD and EDGE as trigger choices.
                    case PinOptionId.TriggerCondition:
                        return new[]
                           {
                                valueCreator.CreateTriggerMode(PinTriggerType.HOLD),
                                valueCreator.CreateTriggerMode(PinTriggerType.EDGE)
                           };
                    // Direct input pins and reset pins offer the same two pull-high resistors,
                    // class C listed first.
                    case PinOptionId.PullHighResistor:
                        return new[]
                           {
                                valueCreator.CreatePullHighResistor(PullHighR.ClassCResistor), 
                                valueCreator.CreatePullHighResistor(PullHighR.ClassBResistor)
                           };                    
                }
            }
            else if (Usage == NY45SpecialUsage.DIRECT_OUTPUT)
            {
                switch (option)
                {
                    // Direct output pins offer initial level, drive current and busy output. IR
                    // transmit pins get the same level and current lists but no busy choice.
                    case PinOptionId.Output:
                        return new[]
                               {
                                   valueCreator.CreateOutputInitial(OutputInitial.HIGH), 
                                   valueCreator.CreateOutputInitial(OutputInitial.LOW)
                               };
                    case PinOptionId.OutputType:
                        return new[]
                               {
                                   valueCreator.CreateOutputCurrent(MicronPinOutputType.Normal), 
                                   valueCreator.CreateOutputCurrent(MicronPinOutputType.High)
                               };
                    case PinOptionId.OutputBusy:
                        return new[]
                               {
                                   valueCreator.CreateOutputBusy(PinOutputBusy.DirectBusyDetectFalse), 
                                   valueCreator.CreateOutputBusy(PinOutputBusy.DirectBusyDetectTrue)
                               };
                }
            }
            else if (Usage == NY45SpecialUsage.IR_TX)
            {
                switch (option)
                {
                    case PinOptionId.OutputType:
                        return new[]
                               {
                                   valueCreator.CreateOutputCurrent(MicronPinOutputType.Normal), 
                                   valueCreator.CreateOutputCurrent(MicronPinOutputType.High)
                               };
                    case PinOptionId.Output:
                        return new[]
                               {
                                   valueCreator.CreateOutputInitial(OutputInitial.HIGH), 
                                   valueCreator.CreateOutputInitial(OutputInitial.LOW)
                               };
                }
            }
            else if (Usage == NY45SpecialUsage.RESET)
            {
                switch (option)
                {
                    // Reset pins offer only the two pull-state input modes, whatever
                    // SupportsOpenDrain holds.
                    case PinOptionId.InputMode:
                        return new[] 
                            {
                                valueCreator.CreateInputMode(PinInputMode.GPInputStateOfPull), 
                                valueCreator.CreateInputMode(PinInputMode.INPUTStateOfPull)
                            };
                    case PinOptionId.PullHighResistor:
                        return new[]
                           {
                                valueCreator.CreatePullHighResistor(PullHighR.ClassCResistor), 
                                valueCreator.CreatePullHighResistor(PullHighR.ClassBResistor)
                           };
                }
            }

            // Any usage or option not matched above gets an empty array, not null.
            return new QCodePinOption[0];
        }
    }
}
