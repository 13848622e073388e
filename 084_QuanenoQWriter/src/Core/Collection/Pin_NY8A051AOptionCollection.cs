/*
 * Wraps one pin's IOption with NY8A051A rules and registers five pin settings: the IO mode as
 * PinIoModeType, and wakeup, pull-up, filter and noise as switches.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QWriter.Core.Collection
{
    internal class Pin_NY8A051AOptionCollection : Abstract_PinOptionCollection
    {
        /// <summary>
        /// A new rule collection is created for every pin instance and handed to the base before
        /// the registrations run.
        /// </summary>
        public Pin_NY8A051AOptionCollection(IOption option) : base(option, new NY8A051A_RuleCollection())
        {
            this[OptionItem.PortIo] = GeneratePinOptionResult<PinIoModeType>(OptionItem.PortIo);
            this[OptionItem.Wakeup] = GeneratePinOptionResult<SwitchType>(OptionItem.Wakeup);
            this[OptionItem.Pullup] = GeneratePinOptionResult<SwitchType>(OptionItem.Pullup);
            this[OptionItem.Filter] = GeneratePinOptionResult<SwitchType>(OptionItem.Filter);
            this[OptionItem.Noise] = GeneratePinOptionResult<SwitchType>(OptionItem.Noise);
        }
    }
}
