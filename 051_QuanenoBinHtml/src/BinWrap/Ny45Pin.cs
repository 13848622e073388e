/*
 * Pin wrapper for NY4 and NY5 chips. DRI is read as a SinkCurrentType and VBTMO as a SwitchType,
 * and other items go to AbstractPin.GetOption.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Html.BinWrap
{
    class Ny45Pin : AbstractPin
    {
        readonly IOption _p;
        public Ny45Pin(PinType pinType, IOption pin) : base(pinType, pin)
        {
            _p = pin;
        }

        public override IResult GetOption(OptionItem option)
        {
            switch (option)
            {
                case OptionItem.DRI:
                    return GetFileOption<SinkCurrentType>(option);
                case OptionItem.VBTMO:
                    return GetFileOption<SwitchType>(option);
                default:
                    return base.GetOption(option);
            }
        }
    }
}
