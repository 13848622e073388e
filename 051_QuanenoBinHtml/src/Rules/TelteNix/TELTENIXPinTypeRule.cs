/*
 * Renames the buzzer I/O mode: a pin in BuzzerMode shows "BZ", or "BZB" when pin_table1_bz_out is
 * enabled on the target. Other modes and results that are not ITypeResult<PinIoModeType> pass
 * through unchanged.
 */
using Quaneno.Bin.Html.OptionFields;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Text;

namespace Quaneno.Bin.Html.Rules.TelteNix;

class TELTENIXPinTypeRule : AbstractModifyResultRule
{
    public TELTENIXPinTypeRule() : base(null)
    {
    }

    protected override IResult ChangeResult(IResult origResult, IGetOptionable target, IBinFileWrap binfile)
    {
        var pintype = origResult as ITypeResult<PinIoModeType>;
        if (pintype is null) return origResult;

        StringBuilder sb = new();

        if (pintype.Value == PinIoModeType.BuzzerMode)
        {
            sb.Append("BZ");
            if (IsEnable(target, OptionItem.pin_table1_bz_out))
            {
                sb.Append("B");
            }
            return new ChangeTextResult(sb.ToString(), origResult);
        }

        return origResult;
    }

    private bool IsEnable(IGetOptionable target, OptionItem option)
    {
        // A missing or differently typed option counts as not enabled.
        var ret = target.GetOption(option) as ITypeResult<SwitchType>;
        return (ret != null && ret.Value == SwitchType.Enable);
    }
}
