/*
 * Wraps a pin's sink current in NaResult when the pin's output type is Line or PushPullOutput.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Core.Exceptions;
using Quaneno.Bin.Html.Core.OptionFields;

namespace Quaneno.Bin.Html.Core.Rules.Ny3
{
    internal class Ny3SinkCurrentRule : AbstractRule
    {        
        protected override IOptionField Execute(IOptionField orig)
        {
            return new OptionField(orig);
        }

        private class OptionField : OptionFieldAdapter
        {
            public OptionField(IOptionField other)
                : base(other)
            {
            }

            public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
            {
                var result = base.GetOption(target, binfile);
                if (result == null)
                {
                    return null;
                }

                // The output type must come back as a Result<PinOutputType>. Null, or any other
                // result type, leaves the base result untouched.
                var pinOutputType = target.GetOption(OptionItem.PinOutputType) as Result<PinOutputType>;
                if (pinOutputType == null)
                {
                    return result;
                }

                if (pinOutputType.Value == PinOutputType.Line || pinOutputType.Value == PinOutputType.PushPullOutput)
                {
                    // NaResult wraps the base result rather than discarding it. All other output
                    // types return the base result directly.
                    return new NaResult(result);
                }

                return result;
            }
        }
    }
}
