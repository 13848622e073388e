/*
 * Builds a " / N" suffix from half the bin file's jump-sentence offset and ignores the wrapped
 * field. A missing or zero offset gives empty text and value 0.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.OptionFields;

namespace Quaneno.Bin.Html.Rules.Ny3
{
    class Ny3DaMaxSentenceRule : AbstractRule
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
                var ret = binfile.GetOption(OptionItem.basic_ext_jump_sentence_offset);
                if (ret is null) return new GeneralResult("", 0);

                int value = ret.GetValue();
                if (value == 0)
                    return new GeneralResult("", 0);

                // Halving happens after the zero check, so an offset of 41 gives " / 20" and an
                // offset of 1 gives " / 0".
                value /= 2;

                return new GeneralResult(string.Format(" / {0}", value), value);
            }
        }
    }
}
