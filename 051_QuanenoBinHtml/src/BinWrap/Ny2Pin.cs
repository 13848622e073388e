/*
 * Pin wrapper for NY2 chips. IOPu37K is read as a PinOutputType and OPT_YVXOF as a ConnectType,
 * and all other items go to AbstractPin.GetOption.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Html.BinWrap
{
    class Ny2Pin : AbstractPin
    {
        readonly IOption _p;
        public Ny2Pin(PinType pinType, IOption pin) : base(pinType, pin)
        {
            _p = pin;
        }

        public override IResult GetOption(OptionItem option)
        {
            switch (option)
            {
                case OptionItem.IOPu37K:
                    return GetFileOption<PinOutputType>(option);
                case OptionItem.OPT_YVXOF:
                    return GetFileOption<ConnectType>(option);
                default:
                    return base.GetOption(option);
            }
        }
    }
}
