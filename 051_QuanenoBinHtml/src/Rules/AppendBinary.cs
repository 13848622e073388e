/*
 * When the condition holds, adds the field value's zero-padded binary form after the field's text,
 * keeping the original result behind the changed text.
 */
using Quaneno.Bin.Html.OptionFields;

namespace Quaneno.Bin.Html.Rules
{
    class AppendBinary : AbstractModifyResultRule
    {
        private readonly int bitWidth;

        public AppendBinary(int bitWidth, IRuleCondition condition) : base(condition)
        {
            this.bitWidth = bitWidth;
        }

        protected override IResult ChangeResult(IResult origResult, IGetOptionable target, IBinFileWrap binfile)
        {
            if (origResult == null)
            {
                return null;
            }

            // Example: value 5 with bitWidth 4 turns "X" into "X (B'0101')". PadLeft never cuts,
            // so values wider than bitWidth keep all their digits.
            string numberBinaryText = "B'" + System.Convert.ToString(origResult.GetValue(), 2).PadLeft(this.bitWidth, '0') + "'";
            return new ChangeTextResult(
                string.Format("{0} ({1})", origResult.GetText(), numberBinaryText),
                origResult);
        }
    }
}
