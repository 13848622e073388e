/*
 * Replaces the text of an option result with a fixed string while keeping the original result
 * alongside it.
 */
using Quaneno.Bin.Html.OptionFields;

// ReSharper disable once CheckNamespace
namespace Quaneno.Bin.Html.Rules
{
    internal class ForceOptionText : AbstractModifyResultRule
    {
        private readonly string _text;
        private readonly IRuleCondition cond;

        public ForceOptionText(string text, IRuleCondition cond = null) : base(cond)
        {
            this.cond = cond;
            _text = text;
        }

        protected override IResult ChangeResult(IResult origResult, IGetOptionable target, IBinFileWrap binfile)
        {
            // Without a condition a missing result still gets the text, so the cell is filled.
            // With a condition, a missing result stays null.
            if (cond == null && origResult == null)
            {
                return new ChangeTextResult(_text, origResult);
            }

            if (origResult == null)
            {
                return null;
            }

            return new ChangeTextResult(_text, origResult);
        }
    }
}
