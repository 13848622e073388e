/*
 * Shows the span of a range option read from one fixed pin as "1~n". A stored -1 is shown as not
 * available. The target passed in is not used; the pin is found by type in the bin file.
 */
using Quaneno.Bin.Core;
using System.Linq;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Html.OptionFields.Ny2
{
    internal class MatrixOkyField : AbstractOptionField
    {
        private readonly PinType _pin;
        private readonly OptionItem _rangeOption;

        public MatrixOkyField(PinType pin, OptionItem rangeOption)
        {
            _pin = pin;
            _rangeOption = rangeOption;
        }

        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            // First() throws when no pin of the configured type exists.
            IResult rangeR = binfile.GetPins().First(p => p.GetPinType() == _pin).GetOption(_rangeOption);

            if (rangeR == null)
                return null;
            if (rangeR.GetValue() == -1)
            {
                return new NaResult(rangeR);
            }
            
            // The stored value is zero-based. Example: 7 gives "1~8".
            return new ChangeTextResult($"1~{rangeR.GetValue() + 1}", rangeR);
        }
    }
}
