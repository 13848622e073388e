/*
 * Replaces the text of a switch option with "Enable(SYSEN)" when it is Enable and "Disable(KEY)"
 * for any other value. The new result keeps the original value from GetValue.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.OptionFields;

namespace Quaneno.Bin.Html.Rules.Ny3
{
    using static OptionItem;
    using static SwitchType;

    class Ny3AntiNoiseDebounceRule : AbstractRule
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
                // A missing option or a result of another type gives no option.
                var res = base.GetOption(target, binfile) as Result<SwitchType>;
                if (res == null)
                    return null;
                // Every value other than Enable, not only Disable, falls through to the
                // "Disable(KEY)" text.
                if (res.Value == Enable)
                    return new GeneralResult("Enable(SYSEN)", res.GetValue());
                return new GeneralResult("Disable(KEY)", res.GetValue());
            }
        }
    }
}
