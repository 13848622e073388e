/*
 * Wraps one pin whose PinOutput item is read as a SinkCurrentType rather than an output current.
 * Any other item is resolved by AbstractPin.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Html.Core.BinWarp
{
    class Ny45Pin : AbstractPin
    { 
        Quaneno.Bin.Core.IOption _p;
        public Ny45Pin(PinType pinType, IOption pin)
            : base(pinType, pin)
        {
            _p = pin;
        }
        public override IResult GetOption(Quaneno.Bin.Core.OptionItem option)
        {
            switch (option)
            {
                case OptionItem.PinOutput:
                    return GetFileOption<SinkCurrentType>(option); ;
                default:
                    return base.GetOption(option);
            }
        }
    }
}
