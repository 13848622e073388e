/*
 * Relabels an enable/disable switch field as "Enable(SYSEN)" or "Disable(KEY)" while keeping its
 * numeric value.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Core.Exceptions;
using Quaneno.Bin.Html.Core.OptionFields;

namespace Quaneno.Bin.Html.Core.Rules.Ny3
{
    internal class Ny3AntiNoiseDebounceRule : AbstractRule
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
                // The base result must be a Result<SwitchType>; any other type, as well as null,
                // makes this field return null.
                var result = base.GetOption(target, binfile) as Result<SwitchType>;
                if (result == null)
                {
                    return null;
                }
                if (result.Value == SwitchType.Enable)
                {
                    return new GeneralResult("Enable(SYSEN)", result.GetValue());
                }
                // Every value other than Enable is labelled Disable(KEY).
                return new GeneralResult("Disable(KEY)", result.GetValue());
            }
        }
    }
}
