/*
 * Picks which option result stands for a pin's output type. Normally that is the output type
 * itself; for the two volume-related output types it is the pin's separately specified value
 * instead.
 */
namespace Quaneno.Bin.Html.Core.OptionFields.Ny2
{
    using Quaneno.Bin.Core;
    using Quaneno.Bin.Core.Options;

    internal class FixPinOutputType : AnyPinOption
    {
        public FixPinOutputType()
            : base()
        {
        }

        public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
        {
            var result = target.GetOption(OptionItem.OutputType);
            if (result == null)
                return null;

            PinOutputType outputType = ((ITypeResult<PinOutputType>)result).Value;

            // For the two volume variants the specified-value result replaces the output type, and
            // a null there is passed straight through.
            if (outputType == PinOutputType.OpenDrainForVolume
                || outputType == PinOutputType.CMOSForVolume)
            {
                return target.GetOption(OptionItem.SpecifyValue);
            }

            return result;
        }
    }
}
