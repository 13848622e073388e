/*
 * For pins driven as an LED sink, replaces the text with a frequency derived from the bin file's
 * source frequency. Otherwise it shows the target's pin output type result.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Core.Exceptions;
using Quaneno.Bin.Html.Core.OptionFields;

namespace Quaneno.Bin.Html.Core.Rules.Ny3
{
    internal class Ny3BaOutputTypeRule : AbstractRule
    {        
        protected override IOptionField Execute(IOptionField orig)
        {
            return new Field(orig);
        }

        private class Field : OptionFieldAdapter
        {
            public Field(IOptionField other) : base(other)
            {

            }

            public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
            {
                var result = base.GetOption(target, binfile);
                if (result == null)
                {
                    return null;
                }

                // The base result only serves as a null gate. It is then discarded, and the pin
                // output type result from the target takes its place.
                result =  target.GetOption(OptionItem.PinOutputType);
                if (((ITypeResult<PinOutputType>)result).Value == PinOutputType.LedSink)
                {
                    // Example: a source frequency of 8000 gives 8000 / 2000 = 4, shown as "LED:
                    // 4.00 Hz sink signal".
                    double frequecny = ((ITypeResult<double>)binfile.GetOption(OptionItem.SourceFrequency)).Value/2000.0;
                    return new ChangeTextResult(string.Format("LED: {0:0.00} Hz sink signal", frequecny), result);
                }
               
                return result;
            }
        }
    }
}
