/*
 * Holds two rules for the db chip. One builds a " / N" max-sentence suffix from the jump-sentence
 * offset. The other replaces a result's text with "32" when two-wire mode is enabled.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.OptionFields;

namespace Quaneno.Bin.Html.Rules.Ny3
{
    class Ny3DbMaxSentenceRule : AbstractRule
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

            /// <summary>
            /// Cached result. Once set, it is returned for every later call on this field, whatever
            /// target or bin file is passed.
            /// </summary>
            private IResult _result;

            public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
            {
                if(_result is null)
                    _result = GetResult(binfile);

                return _result;
            }

            private IResult GetResult(IBinFileWrap binfile)
            {
                var ret = binfile.GetOption(OptionItem.basic_ext_jump_sentence_offset);
                // A missing or zero offset gives empty text with value 0, and this result is
                // cached like any other.
                if (ret is null) return new GeneralResult("", 0);

                int value = ret.GetValue();
                if (value == 0)
                    return new GeneralResult("", 0);

                return new GeneralResult(string.Format(" / {0}", value), value);

            }
        }
    }
    /// <summary>
    /// Only Use for db chip [new] format.
    /// </summary>
    class Ny3DbOKY1SentenceRule : AbstractModifyResultRule
    {
        public Ny3DbOKY1SentenceRule() : base(null)
        {
        }

        protected override IResult ChangeResult(IResult origResult, IGetOptionable target, IBinFileWrap binfile)
        {
            var IsOky1Mode = binfile.GetOption(OptionItem.pin_oky2_sentence_set);
            var OkyMode = (binfile.GetOption(OptionItem.i_2_wire_mode_select) as ITypeResult<SwitchType>);
            // Only an ITypeResult<SwitchType> equal to Enable produces "32". In every other case
            // the original result is returned.
            if (OkyMode != null && OkyMode.Value == SwitchType.Enable)
            {
                return new ChangeTextResult("32", origResult);
            }
            return origResult;
        }
    }
}
