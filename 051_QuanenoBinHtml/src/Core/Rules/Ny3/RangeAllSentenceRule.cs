/*
 * Describes the whole sentence range of the bin file, from sentence 1 to the last sentence of the
 * mode 1 main table. The range is prefixed by the first pin's electrode id when it has one, and
 * the wrapped field is not consulted.
 */
using System.Linq;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Core.Exceptions;
using Quaneno.Bin.Html.Core.OptionFields;

namespace Quaneno.Bin.Html.Core.Rules.Ny3
{
    internal class RangeAllSentenceRule : AbstractRule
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
                var mainTableSentences = binfile.GetSentences(SentencesModeType.Sentences1, StepTableType.MainTable);
                // An empty mode 1 main table yields null.
                if (mainTableSentences.Count == 0)
                {
                    return null;
                }

                var endSentence = mainTableSentences.Last().GetOption(OptionItem.SentenceNumber);
                // Only the first pin is read, so the bin file must list at least one pin.
                var ret = binfile.GetPins()[0].GetOption(OptionItem.ElectrodeId);
                string pin = "";
                if (ret != null)
                {
                    pin = string.Format("[ {0} ] - ", ret.GetText());
                }
                // Example: electrode id "3" and last sentence number 8 give "[ 3 ] - Sentence 1 to
                // Sentence 8", with the end sentence's result as the value.
                return new ChangeTextResult(string.Format("{0}Sentence 1 to Sentence {1}", pin, endSentence.GetText()), endSentence);
            }
        }
    }
}
