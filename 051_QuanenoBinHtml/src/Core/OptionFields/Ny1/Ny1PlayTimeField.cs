/*
 * Shows a target's clipped play time in milliseconds, scaled back by the bin file's trim
 * percentage.
 */
using System;

namespace Quaneno.Bin.Html.Core.OptionFields.Ny1
{
    internal class Ny1PlayTimeField : TableColumn
    {
        public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
        {
            IResult result = target.GetOption(Quaneno.Bin.Core.OptionItem.AppClippedMs);
            if (result == null)
                return null;

            // A result that is not typed as long is shown from GetValue, with no trim scaling.
            var typeResult = result as ITypeResult<long>;
            if (typeResult == null)
                return ResultToText(result.GetValue(), result);

            // A trim within 0.001 of 1.0 counts as no trim.
            if (Math.Abs(binfile.TrimPercentage - 1.0) < 0.001)
                return ResultToText(typeResult.Value, result);

            // Example: 1000 ms with trim 0.8 shows "1250 ms". Math.Round uses banker's rounding at
            // exact midpoints.
            long ms = (long)Math.Round(typeResult.Value / binfile.TrimPercentage);

            return ResultToText(ms, result);
        }
        private IResult ResultToText(long time, IResult result)
        {
            return new ChangeTextResult(string.Format("{0} ms", time), result);
        }
    }
}
