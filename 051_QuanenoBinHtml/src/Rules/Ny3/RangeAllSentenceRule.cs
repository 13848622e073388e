/*
 * Ignores the wrapped field and builds a range text from the last StepA sentence of the internal
 * table and the first pin's I/O mode, e.g. "[ Input ] - Sentence 1 to Sentence 12".
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.OptionFields;
using System.Linq;

namespace Quaneno.Bin.Html.Rules.Ny3
{
    class RangeAllSentenceRule : AbstractRule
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
                var sentences = binfile.GetSentences(SentencesModeType.StepA, StepTableType.InternalTable);
                // When there are no sentences, the result is null.
                if (sentences.Count == 0) return null;

                var last_sentence = sentences.Last().GetOption(OptionItem.pin_basic_total_seqs_num);
                // Expects the bin file to have at least one pin. Without an I/O mode on that pin,
                // the "[ ... ] - " prefix is left out.
                var pin_input_to_output_mode = binfile.GetPins()[0].GetOption(OptionItem.pin_io_mode);
                var pinmode = "";
                if (pin_input_to_output_mode != null)
                {
                    pinmode = $"[ {pin_input_to_output_mode.GetText()} ] - ";
                }
                return new ChangeTextResult(string.Format("{0}Sentence 1 to Sentence {1}", pinmode,last_sentence.GetText()), last_sentence);
            }
        }
    }
}
