/*
 * Appends a note to an option result naming the system clock pin and the reset pin read from the
 * bin file.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.OptionFields;

namespace Quaneno.Bin.Html.Rules
{
    internal class NotePackageTestRule : AbstractModifyResultRule
    {
        public NotePackageTestRule(IRuleCondition condition) : base(condition)
        {
        }

        protected override IResult ChangeResult(IResult origResult, IGetOptionable target, IBinFileWrap binfile)
        {
            if (origResult == null)
            {
                return null;
            }

            var opt1 = binfile.GetOption(OptionHelper.Ny8Option.SystemClockPin) as ITypeResult<PinType>;
            var opt2 = binfile.GetOption(OptionHelper.Ny8Option.ResetPin) as ITypeResult<PinType>;
            // If either pin option is missing or is not a PinType result, the original result is
            // returned unchanged.
            if (opt1 == null || opt2 == null)
            {
                return origResult;
            }

            // The "<br />" puts the note on a new line in the HTML output after the original text.
            return new ChangeTextResult(
                string.Format(
                    "{0}<br />If it is required to be packaged by Quaneno in the future, {1} and {2} must be wire bonded, " +
                    "and Package Test option must be enabled for final test after packaging.",
                    origResult.GetText(), opt1.Value, opt2.Value), origResult);
        }
    }
}
