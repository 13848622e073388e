/*
 * Formats a range option as a count, optionally followed by a step table's short name. A stored
 * value of -1 is shown as not available, and any other value n is shown as n+1.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Util;

namespace Quaneno.Bin.Html.OptionFields.Ny2
{
    internal class MatrixField : AbstractOptionField
    {
        private readonly OptionItem _rangeOoption;
        private readonly OptionItem _tableOption;

        public MatrixField(OptionItem rangeOoption, OptionItem tableOption)
        {
            _rangeOoption = rangeOoption;
            _tableOption = tableOption;
        }
        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            IResult rangeR = target.GetOption(_rangeOoption);
            // A missing range option yields null, so the cell is left without a result.
            if (rangeR == null)
                return null;
            // The value -1 marks an unused range. It is wrapped in NaResult rather than being
            // shown as a count of 0.
            if (rangeR.GetValue() == -1)
            {
                return new NaResult(rangeR);
            }

            // The stored value is zero-based. Example: 7 gives "8".
            string countStr = $"{rangeR.GetValue() + 1}";

            IResult tableR = target.GetOption(_tableOption);
            if (tableR == null)
            {
                // Without a table option, only the count is shown, for example "8".
                return new ChangeTextResult(countStr, rangeR);
            }


            string tableShortName = StepTableName.GetShortName(((ITypeResult<StepTableType>)tableR).Value, binfile);
            // Example: "8 (<short name>)". MultiResult keeps both the range result and the table
            // result.
            return new MultiResult($"{countStr} ({tableShortName})", rangeR, tableR);
        }
    }
}
