/*
 * Wraps one pin for a chip family whose pins carry both a connection mode and an output mode.
 * PinMode is read as ConnectedType and PinOutputMode as PinOutputType, and every other item goes
 * to AbstractPin.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core.New;

namespace Quaneno.Bin.Html.Core.BinWarp
{
    class Ny2Pin : AbstractPin
    {
        Quaneno.Bin.Core.IOption _p;
        public Ny2Pin(PinType pinType, IOption pin)
            : base(pinType, pin)
        {
            _p = pin;
        }
        public override IResult GetOption(Quaneno.Bin.Core.OptionItem option)
        {
            switch (option)
            {
                case OptionItem.PinMode:
                    return GetFileOption<ConnectedType>(option);
                case OptionItem.PinOutputMode:
                    return GetFileOption<PinOutputType>(option);
                default:
                    return base.GetOption(option);
            }
        }
    }
}
