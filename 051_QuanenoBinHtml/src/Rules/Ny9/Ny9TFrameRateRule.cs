/*
 * Appends the lowest bit of the bin file's Frame option to the wrapped result's text.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.OptionFields;

// ReSharper disable once CheckNamespace
namespace Quaneno.Bin.Html.Rules.Ny9
{
    internal class Ny9TFrameRateRule : AbstractRule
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
                var o = base.GetOption(target, binfile);
                if (o == null)
                {
                    return null;
                }

                var frame = binfile.GetOption(OptionHelper.BasicOption.Frame) as ITypeResult<TimeType>;
                if (frame == null)
                {
                    return o;
                }

                // For a frame value of 5, 5 & 1 is 1, so text "X" becomes "X (B'1')".
                var bit5 = frame.GetValue() & 1;
                var txt = string.Format("{0} (B'{1}')", o.GetText(), bit5);

                // The returned result carries the Frame option's type and value, not those of the
                // wrapped result.
                return new TypeResult<TimeType>(frame.Value, frame.GetValue(), txt);
            }
        }
    }
}
