/*
 * Appends a fixed text, separated by one space, to the field's displayed text when the condition
 * holds; a null original result stays null.
 */
using Quaneno.Bin.Html.OptionFields;

namespace Quaneno.Bin.Html.Rules
{
    class AppendText : AbstractModifyResultRule
    {
        private readonly string _text;

        public AppendText(string text, IRuleCondition condition) : base(condition)
        {
            this._text = text;
        }

        protected override IResult ChangeResult(IResult origResult, IGetOptionable target, IBinFileWrap binfile)
        {
            if (origResult == null)
            {
                return null;
            }

            // Example: text "10" with _text "ms" gives "10 ms".
            return new ChangeTextResult(string.Format("{0} {1}", origResult.GetText(), _text), origResult);
        }
    }
}
