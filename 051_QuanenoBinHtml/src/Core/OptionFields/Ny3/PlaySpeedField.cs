/*
 * Shows the target's play speed as frequency text via TextFormat.ConvertToFrequency, wrapping the
 * original result; a missing play speed gives null.
 */
namespace Quaneno.Bin.Html.Core.OptionFields.Ny3
{
    using Quaneno.Bin.Core;
    using Quaneno.Bin.Html.Core.Util;

    internal class PlaySpeedField : AbstractOptionField
    {
        public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
        {
            IResult playSpeed = target.GetOption(OptionItem.PlaySpeed);
            if (playSpeed == null)
                return null;
            return new ChangeTextResult(TextFormat.ConvertToFrequency(((ITypeResult<double>)playSpeed).Value), playSpeed);
        }
    }
}
