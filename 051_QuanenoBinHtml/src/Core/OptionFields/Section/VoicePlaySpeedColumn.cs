/*
 * Shows a step's play speed, scaled by the bin file's trim percentage, as play-speed text. When
 * the step has no speed, or the scaled value is within 0.1 of zero, the bin file's global play
 * speed is used instead. The result is null only when that is missing too.
 */
namespace Quaneno.Bin.Html.Core.OptionFields.Section
{
    using System;

    using Quaneno.Bin.Core;
    using Quaneno.Bin.Core.Options;
    using Quaneno.Bin.Html.Core.Util;

    internal class VoicePlaySpeedColumn : TableColumn
    {
        public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
        {
            double value = 0;
            IResult speedResult = target.GetOption(OptionItem.StepPlaySpeed);
            if (speedResult != null)
                value = ((ITypeResult<int>)speedResult).Value * binfile.TrimPercentage;

            if (Math.Abs(value) < 0.1)
            {
                speedResult = binfile.GetOption(OptionItem.PlaySpeed);
                if (speedResult != null)
                    value = ((ITypeResult<double>)speedResult).Value;
            }
            if (speedResult == null)
                return null;

            return new ChangeTextResult(TextFormat.ConvertToPlaySpeedText(value), speedResult);
        }
    }
}
