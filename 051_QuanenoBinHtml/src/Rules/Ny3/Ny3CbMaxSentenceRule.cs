/*
 * Ignores the wrapped field and builds a " / N" suffix from the jump-sentence offset in the bin
 * file, e.g. an offset of 40 gives " / 40".
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.OptionFields;

namespace Quaneno.Bin.Html.Rules.Ny3
{
    class Ny3CbMaxSentenceRule : AbstractRule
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
                // A missing offset and an offset of 0 both give empty text with value 0, so no
                // suffix is shown.
                if (ret is null) return new GeneralResult("", 0);

                int value = ret.GetValue();
                if (value == 0)
                    return new GeneralResult("", 0);

                return new GeneralResult(string.Format(" / {0}", value), value);
            }
        }
    }
}
