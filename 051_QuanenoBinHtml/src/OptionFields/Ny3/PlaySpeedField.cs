/*
 * Shows the PlaySpeed option as frequency text. A missing option yields null, and formatting is
 * done by TextFormat.ConvertToFrequency.
 */
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.OptionFields.Ny3
{
    class PlaySpeedField : AbstractOptionField
    {
        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            IResult result = target.GetOption(OptionItem.PlaySpeed);
            if (result == null)
                return null;
            // The option must be an ITypeResult<double>, otherwise the cast throws.
            return new ChangeTextResult(TextFormat.ConvertToFrequency(((ITypeResult<double>)result).Value), result);
        }
    }
}
