/*
 * Marks a pin's sink-current result as not applicable by wrapping it in NaResult when the target's
 * output type is Buzzer or CMOS.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.OptionFields;

namespace Quaneno.Bin.Html.Rules.Ny3
{
    using static OptionItem;

    class Ny3SinkCurrentRule : AbstractRule
    {
        protected override IOptionField Execute(IOptionField orig)
        {
            return new OptionField(orig);
        }

        private class OptionField : OptionFieldAdapter
        {
            public OptionField(IOptionField other) : base(other)
            {
            }

            public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
            {
                var orig = base.GetOption(target, binfile);
                if (orig is null) return null;

                // Only a Result<PinOutputType> is checked. A missing option or another result type
                // keeps the original result, as do all other output types.
                var table = target.GetOption(OptionItem.table1_o_type) as Result<PinOutputType>;
                if (table is null) return orig;

                if (table.Value == Quaneno.Bin.Core.Options.PinOutputType.Buzzer || table.Value == Quaneno.Bin.Core.Options.PinOutputType.CMOS)
                    return new NaResult(orig);

                return orig;
            }
        }
    }
}
