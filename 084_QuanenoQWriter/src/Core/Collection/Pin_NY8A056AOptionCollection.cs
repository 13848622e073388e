/*
 * Wraps one pin's IOption with NY8A056A rules, the same rule class the NY8A056A, NY8B062D and
 * NY8B071A chip collections use, and registers seven pin settings.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QWriter.Core.Collection
{
    internal class Pin_NY8A056AOptionCollection : Abstract_PinOptionCollection
    {
        public Pin_NY8A056AOptionCollection(IOption option) : base(option, new NY8A056A_RuleCollection())
        {
            // Only PortIo uses PinIoModeType; the other six are read as SwitchType. Three of them,
            // Acupad and the two current settings, are not among the five NY8A051A pin settings.
            this[OptionItem.PortIo] = GeneratePinOptionResult<PinIoModeType>(OptionItem.PortIo);
            this[OptionItem.Wakeup] = GeneratePinOptionResult<SwitchType>(OptionItem.Wakeup);
            this[OptionItem.Pullup] = GeneratePinOptionResult<SwitchType>(OptionItem.Pullup);
            this[OptionItem.Filter] = GeneratePinOptionResult<SwitchType>(OptionItem.Filter);
            this[OptionItem.Acupad] = GeneratePinOptionResult<SwitchType>(OptionItem.Acupad);
            this[OptionItem.InputCurrent] = GeneratePinOptionResult<SwitchType>(OptionItem.InputCurrent);
            this[OptionItem.HighCurrent] = GeneratePinOptionResult<SwitchType>(OptionItem.HighCurrent);
        }
    }
}
