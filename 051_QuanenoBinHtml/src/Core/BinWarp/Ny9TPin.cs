/*
 * Wraps one pin with three typed settings: PinMode as ConnectedType, SinkCurrent as
 * SinkCurrentType and DebounceTimes as TimesType. Any other item is resolved by AbstractPin, so a
 * new pin-level option needs its own case here.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Html.Core.BinWarp
{
    class Ny9TPin:AbstractPin
    {
        public Ny9TPin(PinType pinType, IOption pin)
            :base(pinType, pin)
        { }
        public override IResult GetOption(OptionItem option)
        {
            switch (option)
            {
                case OptionItem.PinMode:
                    return GetFileOption<ConnectedType>(option);
                case OptionItem.SinkCurrent:
                    return GetFileOption<SinkCurrentType>(option);
                case OptionItem.DebounceTimes:
                    return GetFileOption<TimesType>(option);
                default:
                    return base.GetOption(option);
            }
        }
    }
}
