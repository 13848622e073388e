/*
 * Shows a range option as a 1-based number, optionally followed by the short name of a step table.
 */
using System;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Core.Util;

namespace Quaneno.Bin.Html.Core.OptionFields.Ny2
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
        public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
        {
            IResult result = target.GetOption(_rangeOoption);
            if (result == null)
                return null;

            // -1 marks an unset range, which is shown as not applicable.
            if (result.GetValue() == -1)
                return new NaResult(result);

            // The range is stored 0-based: a value of 3 shows "4", and with a table "4 (name)",
            // where name comes from StepTableName.GetShortName.
            string c1 = String.Format("{0}", result.GetValue() + 1);

            IResult tableResult = target.GetOption(_tableOption);
            if (tableResult == null)
                return new ChangeTextResult(c1, result);

            // The table result must be ITypeResult<StepTableType>, or the cast throws.
            string c2 = StepTableName.GetShortName(((ITypeResult<StepTableType>)tableResult).Value, binfile);

            // Both source results are kept in the MultiResult alongside the text.
            return new MultiResult(String.Format("{0} ({1})", c1, c2),
            result, tableResult);
        }
    }
}
