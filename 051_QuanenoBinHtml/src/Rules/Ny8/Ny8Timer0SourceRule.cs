/*
 * Shows the Timer0 clock source read directly from the bin file, ignoring the wrapped field's own
 * result.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.OptionFields;

namespace Quaneno.Bin.Html.Rules.Ny8
{
    internal class Ny8Timer0SourceRule : AbstractRule
    {
        protected override IOptionField Execute(IOptionField orig)
        {
            return new Ny8Timer0SourceField(orig);
        }

        private class Ny8Timer0SourceField : OptionFieldAdapter
        {
            public Ny8Timer0SourceField(IOptionField other) : base(other)
            {
            }

            public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
            {
                var o = binfile.GetOption(OptionItem.BasicOption_TimerClockSource);
                if (o == null)
                {
                    return null;
                }

                // This is a direct cast, so the option must be a Timer0SourceType result or the
                // cast throws InvalidCastException.
                var type = ((ITypeResult<Timer0SourceType>)o).Value;
                if (type == Timer0SourceType.Ext)
                {
                    // An external source shows the text of the external clock option.
                    return new ChangeTextResult(binfile.GetOption(OptionItem.BasicOption_ExtClock).GetText(), o);
                }
                // A fixed source is named EX_CKI0 only when the chip has a pin with that function.
                if (type == Timer0SourceType.Fix && NY8Utils.HasEX_CKI0_Pin(binfile))
                {
                    return new ChangeTextResult("EX_CKI0", o);
                }
                return o;
            }
        }
    }
}
