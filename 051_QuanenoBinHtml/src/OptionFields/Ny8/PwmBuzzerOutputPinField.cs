/*
 * Shows the pin selected by the configured option as that pin type's description, keeping the
 * option as the source result; null when the option is missing or not a pin type.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Util;

namespace Quaneno.Bin.Html.OptionFields.Ny8
{
    class PwmBuzzerOutputPinField : AbstractOptionField
    {
        private OptionItem option;

        public PwmBuzzerOutputPinField(OptionItem option)
        {
            this.option = option;
        }

        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            var pin = target.GetOption(option) as ITypeResult<PinType>;
            if (pin == null) return null;
            return new ChangeTextResult(pin.Value.GetDescription(), pin);
        }
    }
}
