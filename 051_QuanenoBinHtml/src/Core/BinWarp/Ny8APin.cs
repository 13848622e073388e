/*
 * Wraps one pin that adds a PullHighResistor option read as PullHighResistorType. All other option
 * items fall through to AbstractPin unchanged.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Html.Core.BinWarp
{
    class Ny8APin:AbstractPin
    {
        public Ny8APin(PinType pinType, IOption pin)
            : base(pinType, pin)
        {
        }
        public override IResult GetOption(Quaneno.Bin.Core.OptionItem option)
        {
            switch (option)
            {
                case OptionItem.PullHighResistor:
                    return GetFileOption<PullHighResistorType>(option);
                default:
                    return base.GetOption(option);
            }
        }
    }
}
