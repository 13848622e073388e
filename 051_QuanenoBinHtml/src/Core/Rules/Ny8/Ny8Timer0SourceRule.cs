/*
 * Ignores the wrapped field and shows the bin file's Timer0Src option. When the source is
 * Timer0ClockIsFromRC, it substitutes the external clock option's text.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Core.OptionFields;

namespace Quaneno.Bin.Html.Core.Rules.Ny8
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

            public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
            {
                var ret = binfile.GetOption(OptionItem.Timer0Src);
                if (ret == null)
                {
                    return null;
                }

                // Timer0Src must be an ITypeResult<Timer0SourceType>, or this cast throws; a
                // missing option returns null instead.
                var src = (ITypeResult<Timer0SourceType>) ret;
                if (src.Value == Timer0SourceType.Timer0ClockIsFromRC)
                {
                    // The Timer0Src result stays underneath as the value.
                    return new ChangeTextResult(binfile.GetOption(OptionItem.ExternalClock).GetText(), ret);
                }

                return ret;
            }
        }
    }
}
