/*
 * Shows a play-time option in milliseconds and corrects it for the chip's clock trim. Raw long
 * values are divided by the bin file's TrimPercentage unless that factor is within 0.001 of 1.
 * Results that are not typed as long are shown as they are.
 */
using System;
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.OptionFields.Ny1
{
    internal class Ny1PlayTimeField : TableColumn
    {
        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            IResult result = target.GetOption(OptionItem.PlayTime);
            // A missing option yields null, so the cell is left without a result.
            if (result == null)
                return null;

            ITypeResult<long> tr = result as ITypeResult<long>;
            // Results not typed as long skip the trim correction and use their plain value.
            if (tr == null)
                return ResultToText(result.GetValue(), result);

            // 時鐘誤差為 1，顯示保持不變
            if (Math.Abs(binfile.TrimPercentage - 1) < 0.001)
                return ResultToText(tr.Value, result);

            // 修正播放時間
            long realPlayTime = (long)Math.Round(tr.Value / binfile.TrimPercentage, MidpointRounding.AwayFromZero);
            // Example: 1000 ms with TrimPercentage 1.05 gives 1000 / 1.05 = 952.38, which rounds
            // to "952 ms". Midpoints round away from zero.
            return ResultToText(realPlayTime, result);
        }

        private IResult ResultToText(long time, IResult result)
        {
            // Wraps the original result, so only the displayed text changes to the "<n> ms" form.
            return new ChangeTextResult($"{time} ms", result);
        }
    }
}
