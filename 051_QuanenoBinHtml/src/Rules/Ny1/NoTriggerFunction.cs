/*
 * Rewrites an option's display text by dropping everything up to and including the first hyphen,
 * wrapping the original result. Example: "A-B-C" becomes "B-C"; text without a hyphen passes
 * unchanged, and a null result stays null.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.OptionFields;

namespace Quaneno.Bin.Html.Rules.Ny1
{
    internal class NoTriggerFunction : AbstractModifyResultRule
    {
        public NoTriggerFunction()
            : base(null)
        {
            
        }

        protected override IResult ChangeResult(IResult origResult,  IGetOptionable target, IBinFileWrap binfile)
        {
            if (origResult == null)
            {
                return null;
            }
            string text = origResult.GetText();
            int index = text.IndexOf('-');
            if (index != -1)
            {
                text = text.Substring(index + 1);
            }

            return new ChangeTextResult(text, origResult);
        }
    }
}
