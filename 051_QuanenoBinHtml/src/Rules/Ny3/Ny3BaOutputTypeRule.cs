/*
 * Shows the output type of the target pin. When the type is LEDdriverLow, it is replaced with an
 * LED sink-signal frequency.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.OptionFields;

namespace Quaneno.Bin.Html.Rules.Ny3
{
    class Ny3BaOutputTypeRule : AbstractRule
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

            public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
            {
                var ret = base.GetOption(target, binfile);
                if (ret is null) return null;

                // The base result is only checked for null. The shown result comes from
                // table1_o_type on the target, and the casts here and below throw if these options
                // hold other result types.
                ret = target.GetOption(OptionItem.table1_o_type);
                if (((ITypeResult<PinOutputType>)ret).Value == PinOutputType.LEDdriverLow)
                {
                    var ret2 = binfile.GetOption(OptionItem.basic_base_clock);
                    // The base clock is divided by 2000, so 32768 gives 16.384, shown as "16.38".
                    double frevalue = (((ITypeResult<double>)ret2).Value) / 2000.0d;

                    return new ChangeTextResult($"LED: {frevalue:0.00} Hz sink signal", ret);
                }

                return ret;
            }
        }
    }
}
