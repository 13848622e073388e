/*
 * Shows a range option as "1~N", read from the first bin-file pin of the configured type and
 * ignoring the target. First throws InvalidOperationException when no pin matches.
 */
using System;
using System.Linq;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Html.Core.OptionFields.Ny2
{
    internal class MatrixOkyField : AbstractOptionField
    {
        private readonly PinType _pin;
        private readonly OptionItem _rangeOption;

        public MatrixOkyField(PinType pin, OptionItem rangeOption)
        {
            _rangeOption = rangeOption;
            _pin = pin;
        }
        public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
        {
            IResult result = binfile.GetPins().First(p => p.GetPinType() == _pin).GetOption(_rangeOption);
            if (result == null)
                return null;

            // -1 means unset and becomes a not-applicable result.
            if (result.GetValue() == -1)
                return new NaResult(result);

            // The range is stored 0-based, so a value of 7 prints "1~8".
            return new ChangeTextResult(String.Format("1~{0}", result.GetValue() + 1), result);
        }
    }
}
