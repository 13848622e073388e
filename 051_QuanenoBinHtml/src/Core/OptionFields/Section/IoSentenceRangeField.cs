/*
 * Field that names a sentence range. It reads a range number and a step table option, then shows
 * the step table name followed by the one-based sentence number. Both child results are kept in
 * the MultiResult, so the raw text lists both.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Core.Localisation;
using Quaneno.Bin.Html.Core.Util;

namespace Quaneno.Bin.Html.Core.OptionFields.Section
{
    internal class IoSentenceRangeField : AbstractOptionField
    {
        private readonly OptionItem _range;
        private readonly OptionItem _rangeStepTable;

        public IoSentenceRangeField(OptionItem range,OptionItem rangeStepTable)
        {
            _range = range;
            _rangeStepTable = rangeStepTable; 
        }

        public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
        {
            var range = target.GetOption(_range);
            var rangeStepTable = target.GetOption(_rangeStepTable);

            if (range == null)
            {
                return null;
            }

            // A step table option that is missing or not typed as StepTableType leaves the name
            // empty, so the text starts with a space.
            var rangeType = rangeStepTable as ITypeResult<StepTableType>;
            string rangeTypeStr = "";

            if (rangeType != null)
            {
                rangeTypeStr = StepTableName.GetName(rangeType.Value,binfile);
            }


            int value = range.GetValue();
            string text;
            // -1 marks no range and is shown as "N/A"; other values are zero-based, so 0 is shown
            // as "Sentence 1".
            if (value == -1)
            {
                text = "N/A";
            }
            else
            {
                text = string.Format("{0} Sentence {1}",rangeTypeStr, value + 1);
            }

            return new MultiResult(text,range,rangeStepTable);
        }
    }
}
