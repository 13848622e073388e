/*
 * Wraps one pin whose PinOutput item is read as an OutputCurrentType. All other option items
 * follow the AbstractPin handling.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Html.Core.BinWarp
{
    class Ny3Pin : AbstractPin
    {
        Quaneno.Bin.Core.IOption _p;
        public Ny3Pin(PinType pinType, IOption pin)
            : base(pinType, pin)
        {
            _p = pin;
        }
        public override IResult GetOption(Quaneno.Bin.Core.OptionItem option)
        {
            switch (option)
            {
                case OptionItem.PinOutput:
                    return GetFileOption<OutputCurrentType>(option);
                default:
                    return base.GetOption(option);
            }
        }
    }
}
