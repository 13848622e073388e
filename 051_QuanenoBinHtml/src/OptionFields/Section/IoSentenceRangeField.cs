/*
 * Describes an IO sentence range as text: the step table's name, looked up through StepTableName
 * with the bin file, followed by a 1-based sentence number.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Util;

namespace Quaneno.Bin.Html.OptionFields.Section
{
    class IoSentenceRangeField : AbstractOptionField
    {
        private readonly OptionItem _range;
        private readonly OptionItem _rangeStepTable;
        public IoSentenceRangeField(OptionItem range,OptionItem rangeStepTable)
        {
            _range = range;
            _rangeStepTable = rangeStepTable;
        }
        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            var range = target.GetOption(_range);
            var stepTable = target.GetOption(_rangeStepTable);

            if (range == null)
            {
                return null;
            }

            // When the step table option is missing or is not a StepTableType result, the name is
            // empty and the text starts with a space, as in " Sentence 1".
            var typeResult = stepTable as ITypeResult<StepTableType>;
            string value = "";
            if (typeResult != null)
            {
                value = StepTableName.GetName(typeResult.Value, binfile);
            }
            int sentenceIndex = range.GetValue();
            string text;
            // A range of -1 means no sentence and reads "N/A"; otherwise index 0 shows as Sentence
            // 1.
            if (sentenceIndex == -1)
            {
                text = "N/A";
            }
            else
            {
                text = string.Format("{0} Sentence {1}", value, sentenceIndex + 1);
            }
            return new MultiResult(text, range, stepTable);
        }
    }
}
