/*
 * Shows a target's total voice mute time. It uses the pre-step and ap-step mute counts and the
 * one-step option, scaled by the bin file's trim percentage.
 */
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.Core.OptionFields.Ny2
{
    internal class Ny2VoiceMuteTimeColumn : TableColumn
    {
        public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
        {
            long preMuteCount = 0; // default is 0s
            long apMuteCount = 0;


            IResult msecLenResult = target.GetOption(OptionItem.Ny2OneStepMs);
            // Without the one-step option the column is null. A missing count stays 0, and a
            // present count must have exactly the result type it is cast to here, or the cast
            // throws.
            if (msecLenResult == null)
                return null;

            double ms = ((ITypeResult<int>)msecLenResult).Value;

            IResult preMuteCountResult = target.GetOption(OptionItem.Ny2PreStepMuteCount);
            if (preMuteCountResult != null)
                preMuteCount = ((ITypeResult<byte>)preMuteCountResult).Value;

            IResult apMuteCountResult = target.GetOption(OptionItem.Ny2ApStepMuteCount);
            if (apMuteCountResult != null)
                apMuteCount = ((ITypeResult<long>)apMuteCountResult).Value;

            ms *= binfile.TrimPercentage;
            // Example: a one-step value of 50, trim 1.0 and counts 2 and 3 give 1000 / 50 * 5 +
            // 0.5 = 100.5, truncated to 100.
            int muteTimeInMs = (int)(1000 / ms * (preMuteCount + apMuteCount) + 0.5);

            return new MultiResult(GetTimeString(muteTimeInMs), preMuteCountResult, apMuteCountResult);
        }
        /// <summary>
        /// Below 1000 prints right-aligned milliseconds ("  100ms"); otherwise prints seconds with
        /// two decimals, so 1500 gives "  1.50s".
        /// </summary>
        private string GetTimeString(long muteTimeInMs)
        {
            if (muteTimeInMs < 1000)
                return string.Format("{0,5:##0}ms", muteTimeInMs);

            return string.Format("{0,6:##0.00}s", muteTimeInMs / 1000.0f);
        }
    }
}
