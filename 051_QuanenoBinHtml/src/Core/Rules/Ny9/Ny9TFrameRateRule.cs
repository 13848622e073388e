/*
 * Adds the lowest bit of the bin file's PWM modulation and frame rate option to a field's text.
 * The returned result takes its value from that option, not from the wrapped field.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Core.OptionFields;

namespace Quaneno.Bin.Html.Core.Rules.Ny9
{
    class Ny9TFrameRateRule : AbstractRule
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
                var framerate = binfile.GetOption(OptionItem.PWM_MODULATION_METHOD_AND_FRAME_RATE) as ITypeResult<TimeType>;
                // If the option is missing or not a TimeType result, the wrapped result is kept as
                // it is.
                if (framerate == null)
                {
                    return result;
                }
                // For an option value of 0x5 the bit is 1, so text "X" becomes "X (B'1')".
                int bit = framerate.GetValue() & 0x1;
                string text = string.Format("{0} (B'{1}')", result.GetText(), bit);
                return new TypeResult<TimeType>(framerate.Value, framerate.GetValue(), text);
            }
        }
    }
}
