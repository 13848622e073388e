/*
 * Rewrites the text of a pin I/O-mode result. "I/O" becomes "IO". When pin_table3_T1_EN is
 * enabled, "/PWM" and the T1 PWM output number are appended. Results that are not
 * ITypeResult<PinIoModeType> are returned unchanged.
 */
using Quaneno.Bin.Html.OptionFields;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Text;

namespace Quaneno.Bin.Html.Rules.IxbeZo;

class IxbeZoPinTypeRule : AbstractModifyResultRule
{
    public IxbeZoPinTypeRule() : base(null)
    {
    }

    protected override IResult ChangeResult(IResult origResult, IGetOptionable target, IBinFileWrap binfile)
    {
        var pintype = origResult as ITypeResult<PinIoModeType>;
        if (pintype is null) return origResult;

        StringBuilder sb = new();

        sb.Append(origResult.GetText().Replace("I/O", "IO"));

        if (IsEnable(target, OptionItem.pin_table3_T1_EN))
        {
            // Example: with the option enabled and PWM out 3, "I/O" becomes "IO/PWM3". A missing
            // number or a value of -1 gives "IO/PWM".
            sb.Append("/PWM" + GetNumber(target, OptionItem.pin_table3_T1_PWM_out));
        }

        if (sb.Length == 0) return origResult;
        return new ChangeTextResult(sb.ToString(), origResult);
    }

    private string GetNumber(IGetOptionable target, OptionItem option)
    {
        var ret = target.GetOption(option) as ITypeResult<sbyte>;
        return ret is not null && ret.Value != -1 ?
            ret.Value.ToString() : "";
    }

    private bool IsEnable(IGetOptionable target, OptionItem option)
    {
        var ret = target.GetOption(option) as ITypeResult<SwitchType>;
        return (ret is not null && ret.Value == SwitchType.Enable);
    }
}
