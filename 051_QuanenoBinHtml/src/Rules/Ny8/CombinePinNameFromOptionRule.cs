/*
 * Joins an option result's text with the text of a second pin option from the same row, as
 * "original / other".
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.OptionFields;

namespace Quaneno.Bin.Html.Rules.Ny8
{
    internal class CombinePinNameFromOptionRule : AbstractModifyResultRule
    {
        private Core.OptionItem option;

        public CombinePinNameFromOptionRule(Core.OptionItem option, IRuleCondition condition)
            : base(condition)
        {
            this.option = option;
        }

        protected override IResult ChangeResult(IResult origResult, IGetOptionable target, IBinFileWrap binfile)
        {
            if (origResult == null)
            {
                return null;
            }

            // Read from the row target, not the bin file. If it is absent or not a PinType result,
            // the original passes through.
            var mm = target.GetOption(option) as ITypeResult<PinType>;
            if (mm == null)
            {
                return origResult;
            }

            return new ChangeTextResult(string.Format("{0} / {1}", origResult.GetText(), mm.GetText()), origResult);

        }
    }
}
