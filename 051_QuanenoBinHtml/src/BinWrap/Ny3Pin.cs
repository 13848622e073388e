/*
 * Pin wrapper for NY3 chips. DRI is read as a PercentageType, and every other item is left to
 * AbstractPin.GetOption.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Html.BinWrap
{
    class Ny3Pin : AbstractPin
    {
        readonly IOption _p;
        public Ny3Pin(PinType pinType, IOption pin) : base(pinType, pin)
        {
            _p = pin;
        }

        public override IResult GetOption(OptionItem option)
        {
            switch (option)
            {
                case OptionItem.DRI:
                    return GetFileOption<PercentageType>(option);
                default:
                    return base.GetOption(option);
            }
        }
    }
}
