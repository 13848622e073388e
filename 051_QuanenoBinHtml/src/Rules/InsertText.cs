/*
 * Prefixes a fixed text onto an option result's text, keeping the original result alongside.
 */
using Quaneno.Bin.Html.OptionFields;

// ReSharper disable once CheckNamespace
namespace Quaneno.Bin.Html.Rules
{
    internal class InsertText : AbstractModifyResultRule
    {
        private readonly string _text;

        public InsertText(string text, IRuleCondition condition) : base(condition)
        {
            _text = text;
        }

        protected override IResult ChangeResult(IResult origResult, IGetOptionable target, IBinFileWrap binfile)
        {
            if (origResult == null)
            {
                return null;
            }

            // For example, a text of "* " and a result "PA0" give "* PA0". A missing result stays
            // null.
            return new ChangeTextResult(string.Format("{0}{1}", _text, origResult.GetText()), origResult);
        }
    }
}
