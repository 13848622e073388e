/*
 * Appends the LDO mode of global_lvr_pd to a VDD source result, e.g. "3.3V" becomes "3.3V / Always
 * Enable". The condition is handed to the base rule.
 */
using Quaneno.Bin.Html.OptionFields;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Html.Rules.Ny6;

internal class Ny6QCodePbVddSourceRule : AbstractModifyResultRule
{
    public Ny6QCodePbVddSourceRule(IRuleCondition condition) : base(condition)
    {
    }

    protected override IResult ChangeResult(IResult origResult, IGetOptionable target, IBinFileWrap binfile)
    {
        if (origResult is null) return null;
        var ldo = target.GetOption(OptionItem.global_lvr_pd) as ITypeResult<LDOType>;
        if (ldo is null) return origResult;

        var txt = GetQCodeLdoText(ldo.Value);

        return new ChangeTextResult(origResult.GetText() + " / " + txt, origResult);
    }

    /// <summary>
    /// Unknown LDO values map to empty text, which leaves a trailing " / ". The second case begins
    /// with an HTML line break.
    /// </summary>
    private string GetQCodeLdoText(LDOType ldo) => ldo switch
    {
        LDOType.always_enable => "Always Enable",
        LDOType.n_enable_s_disable => "<br />Normal Enable, Sleep Disable",
        LDOType.always_disable => "Always Disable",
        _ => "",
    };
}
