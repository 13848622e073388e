/*
 * Shows a timebase stored in microseconds as milliseconds with up to three decimals, keeping the
 * original int result inside a ChangeTextResult.
 */
using System;
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.OptionFields.Spi
{
    class SpiVioTimebaseField : AbstractOptionField
    {
        private readonly OptionItem option;

        public SpiVioTimebaseField(OptionItem option)
        {
            this.option = option;
        }

        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            var result = target.GetOption(option) as ITypeResult<int>;
            if (result == null)
            {
                return null;
            }
            string formatedText = ConvertUsToMs(result.Value);
            return new ChangeTextResult(formatedText, result);
        }

        private string ConvertUsToMs(int valueInUs)
        {
            double valueInMs = valueInUs / 1000.0;
            // The "0.###" format drops trailing zeros, so 1500 gives "1.5 ms" and 125 gives "0.125
            // ms".
            return String.Format("{0:0.###} ms", valueInMs);
        }
    }
}
