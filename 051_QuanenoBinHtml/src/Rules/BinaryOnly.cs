/*
 * Replaces the displayed text with the value as a zero-padded binary literal when the condition
 * holds, keeping the original result underneath.
 */
using Quaneno.Bin.Html.OptionFields;

namespace Quaneno.Bin.Html.Rules
{
    class BinaryOnly : AbstractModifyResultRule
    {
        private readonly int bitWidth;

        public BinaryOnly(int bitWidth, IRuleCondition condition) : base(condition)
        {
            this.bitWidth = bitWidth;
        }

        protected override IResult ChangeResult(IResult origResult, IGetOptionable target, IBinFileWrap binfile)
        {
            if (origResult == null)
            {
                return null;
            }

            // Example: value 3 with bitWidth 8 gives "B'00000011'".
            return new ChangeTextResult(
                "B'" + System.Convert.ToString(origResult.GetValue(), 2).PadLeft(this.bitWidth, '0') + "'",
                origResult);
        }
    }
}
