/*
 * Shows the step go-on time as hex with an "H" suffix. For example, 255 becomes "FFH".
 */
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.OptionFields.Ny2
{
    class NY2VoiceMuteLengthColumn : TableColumn
    {
        protected override IResult GetOption(IGetOptionable target)
        {
            IResult result = target.GetOption(OptionItem.StepGoOnTime);
            if (result == null)
                return null;

            return new ChangeTextResult($"{result.GetValue():X}H", result);
        }
    }
}
