/*
 * Builds the maximum-length suffix for a sentence field from the transfer frame count, and halves
 * that count when the melody switch is set. A missing or zero frame count gives empty text with
 * value 0.
 */
using System;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Core.Xmls;

namespace Quaneno.Bin.Html.Core.OptionFields.Misc
{
    internal class MaxSentenceLength : AbstractOptionField
    {
        public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
        {
            bool isMelodyAp = false;

            // MelodyApType is read first and AudioInSpeed only when it is absent. Both are cast to
            // ITypeResult<SwitchType>, so any other result type throws InvalidCastException.
            IResult result = binfile.GetOption(OptionItem.MelodyApType);
            if (result == null)
            {
                result = binfile.GetOption(OptionItem.AudioInSpeed);

                if (result != null)
                    isMelodyAp = ((ITypeResult<SwitchType>)result).Value == SwitchType.MelodyStep;
            }
            else
            {
                isMelodyAp = ((ITypeResult<SwitchType>)result).Value == SwitchType.MelodyStep;
            }

            result = binfile.GetOption(OptionItem.XferFrameNum);
            if (result == null)
                return new GeneralResult("", 0);

            int maxStepCount = result.GetValue();

            if (maxStepCount == 0)
                return new GeneralResult("", 0);

            // This is integer division: 65 frames become 32 with melody, giving " / 32" and value
            // 32.
            if (isMelodyAp)
            {
                // for melody
                maxStepCount = maxStepCount / 2;
            }

            return new GeneralResult(
                String.Format(" / {0}", maxStepCount), maxStepCount);
        }
    }
}
