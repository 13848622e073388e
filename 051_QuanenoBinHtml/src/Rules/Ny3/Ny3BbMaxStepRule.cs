/*
 * Shows the wrapped step value as decimal text. The value is halved only when debounce is not
 * globally enabled and the OKY2 sentence set is OKYSentence2.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.OptionFields;

namespace Quaneno.Bin.Html.Rules.Ny3
{
    using static Quaneno.Bin.Core.Options.StepTableType;
    using static OptionItem;

    class Ny3BbMaxStepRule : AbstractRule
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

                int value = ret.GetValue();

                // With pin_basic_i_debounce globally enabled, the value is shown unchanged and the
                // sentence set is never read.
                if (When.GlobalOptionEqual(OptionItem.pin_basic_i_debounce, Quaneno.Bin.Core.Options.SwitchType.Enable).True(target, binfile))
                {
                    return new GeneralResult(string.Format("{0}", value), value);
                }

                var sentenceset = binfile.GetOption(OptionItem.pin_oky2_sentence_set) as ITypeResult<OKYSentenceType>;
                if (sentenceset is not null
                    && sentenceset.Value == OKYSentenceType.OKYSentence2)
                {
                    // Integer division means 30 gives 15 and 31 also gives 15. A missing or
                    // differently typed sentence-set option leaves the value whole.
                    value /= 2;
                }

                return new GeneralResult(string.Format("{0}", value), value);
            }
        }
    }
}
