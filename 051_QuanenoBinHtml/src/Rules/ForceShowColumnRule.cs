/*
 * Keeps a column visible by turning a missing result into "-" with value 0; any present result
 * passes through unchanged.
 */
using Quaneno.Bin.Html.OptionFields;

namespace Quaneno.Bin.Html.Rules
{
    internal class ForceShowColumnRule : AbstractModifyResultRule
    {
        public ForceShowColumnRule(IRuleCondition condition) : base(condition)
        {
        }

        protected override IResult ChangeResult(IResult origResult, IGetOptionable target, IBinFileWrap binfile)
        {
            if (origResult == null)
            {
                return new GeneralResult("-", 0);
            }
            return origResult;
        }
    }
}
