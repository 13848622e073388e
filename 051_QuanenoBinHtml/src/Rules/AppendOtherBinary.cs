/*
 * Adds another option's value, as zero-padded binary, after this field's text. The displayed text
 * and the underlying result still belong to this field.
 */
using Quaneno.Bin.Html.OptionFields;
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.Rules
{
    class AppendOtherBinary : AbstractModifyResultRule
    {
        private readonly int bitWidth;
        private readonly OptionItem option;

        public AppendOtherBinary(OptionItem option, int bitWidth, IRuleCondition condition)
            : base(condition)
        {
            this.option = option;
            this.bitWidth = bitWidth;
        }

        protected override IResult ChangeResult(IResult origResult, IGetOptionable target, IBinFileWrap binfile)
        {
            if (origResult == null)
            {
                return null;
            }

            // The other option is read from the target, not from the bin file. Example: with
            // bitWidth 3 and the other option at 2, "On" becomes "On (B'010')".
            var otherResult = target.GetOption(this.option);
            string numberBinaryText = "B'" + System.Convert.ToString(otherResult.GetValue(), 2).PadLeft(this.bitWidth, '0') + "'";
            return new ChangeTextResult(
                string.Format("{0} ({1})", origResult.GetText(), numberBinaryText),
                origResult);
        }
    }
}
