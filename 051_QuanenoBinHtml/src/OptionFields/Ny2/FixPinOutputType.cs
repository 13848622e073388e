/*
 * Chooses which option describes a pin's output. For NMOS and CMOS_NMOS output types it shows the
 * pin's buzzer type, and for every other type it shows the output type itself.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Html.OptionFields.Ny2
{
    class FixPinOutputType : AnyPinOption
    {
        public FixPinOutputType() : base()
        {
        }
        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            IResult outputType = target.GetOption(OptionItem.PinOutputType);
            // Without an output type there is nothing to choose between, so the result is null.
            if (outputType == null)
                return null;

            PinOutputType type = ((ITypeResult<PinOutputType>)outputType).Value;
            if (type == PinOutputType.NMOS || type == PinOutputType.CMOS_NMOS)
            {
                // This returns the BuzzerType result as it comes, which may itself be null.
                return target.GetOption(OptionItem.BuzzerType);
            }
            return outputType;

        }
    }
}
