/*
 * Renders the bin file's VarSentence value as a " / N" suffix, halved when the OKY type is
 * Confirm, and caches that result in the field instance. The wrapped field is never consulted.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Core.Exceptions;
using Quaneno.Bin.Html.Core.OptionFields;

namespace Quaneno.Bin.Html.Core.Rules.Ny3
{
    internal class Ny3DbMaxSentenceRule : AbstractRule
    {        
        protected override IOptionField Execute(IOptionField orig)
        {
            return new Field(orig);
        }

        private class Field : OptionFieldAdapter
        {
            /// <summary>
            /// Holds the first computed result. Since GetResult never returns null, it is computed
            /// once and reused for every later call.
            /// </summary>
            private IResult _result = null;
            public Field(IOptionField other) : base(other)
            {

            }

            public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
            {
                // Later calls return the cached object whatever target or bin file they pass, so
                // one Field instance reflects only the first bin file it saw. Execute builds a new
                // Field on each call, which limits the cache to that wrapper.
                if (_result == null)
                {
                    _result = GetResult(target, binfile);
                }
                return _result;
            }

            IResult LoopUpSentenceTable(IGetOptionable target, IBinFileWarp binfile)
            {
                var result = binfile.GetOption(OptionItem.VarSentence);
                if (result == null)
                {
                    return new GeneralResult(string.Empty, 0);
                }

                var orig = result.GetValue();
                if (orig == 0)
                {
                    return new GeneralResult(string.Empty, 0);
                }


                var mode1Table0Count = binfile.GetSentences(SentencesModeType.Sentences1, StepTableType.MainTable).Count;
                var mode2Table0Count = binfile.GetSentences(SentencesModeType.Sentences2, StepTableType.MainTable).Count;
                var mode1Table1Count = binfile.GetSentences(SentencesModeType.Sentences1, StepTableType.ExtTable).Count;
                var mode2Table1Count = binfile.GetSentences(SentencesModeType.Sentences2, StepTableType.ExtTable).Count;

                var table0HasValue = mode1Table0Count > 0 || mode2Table0Count > 0;
                var table1HasValue = mode1Table1Count > 0 || mode2Table1Count > 0;

                if (table0HasValue && table1HasValue)
                {
                    orig = orig / 2;
                }

                return new GeneralResult(string.Format(" / {0}", orig), orig);
            }

            IResult GetResult(IGetOptionable target, IBinFileWarp binfile)
            {
                var result = binfile.GetOption(OptionItem.VarSentence);
                // A missing or zero VarSentence gives empty text with value 0, and that empty
                // result is cached as well.
                if (result == null)
                {
                    return new GeneralResult(string.Empty, 0);
                }

                int orig = result.GetValue();
                if (orig == 0)
                {
                    return new GeneralResult(string.Empty, 0);
                }

                var okySentence = false;
                var okyType = binfile.GetOption(OptionItem.OkyType);
                if (okyType != null)
                {
                    // OkyType, when present, must be an ITypeResult<OKYSentenceType> or the cast
                    // throws. Only Confirm halves the value, so 10 becomes " / 5".
                    okySentence = ((ITypeResult<OKYSentenceType>)okyType).Value == OKYSentenceType.Confirm;
                }

                if (okySentence)
                {
                    orig = orig / 2;
                }
                return new GeneralResult(string.Format(" / {0}", orig), orig);
            }
        }
    }
}
