/*
 * Rescales a stored time option from the old play speed to the new one and shows the result as
 * milliseconds or seconds; a missing time option gives null.
 */
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.OptionFields.Section
{
    internal class VoicePlayTimeColumn : TableColumn
    {
        private readonly OptionItem _option;

        public VoicePlayTimeColumn(OptionItem option)
        {
            _option = option;
        }

        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            var time = target.GetOption(_option);
            if (time == null) return null;
            var rateOld = target.GetOption(OptionItem.SNDPLAY_Speed);
            var rateNew = target.GetOption(OptionItem.SNDPLAY_SpeedNew);

            // Both speed options must be present; the old speed is divided by TrimPercentage
            // before the ratio is taken.
            double rateOldValue = ((ITypeResult<int>)rateOld).Value / binfile.TrimPercentage;
            double rateNewValue = ((ITypeResult<int>)rateNew).Value;
            var timeValue = ((ITypeResult<long>)time).Value;

            // Example: time 500 with new speed 20 and old speed 10 gives 500 * 20 / 10 = 1000,
            // truncated to a whole number.
            timeValue = (long)(timeValue * rateNewValue / rateOldValue);

            return new ChangeTextResult(GetTimeString(timeValue), time);
        }

        /// <summary>
        /// Under 1000, e.g. 500, shows "  500ms", padded to five characters; otherwise seconds with
        /// two decimals padded to six, so 1500 gives "  1.50s".
        /// </summary>
        string GetTimeString(long muteTimeInMs)
        {
            if (muteTimeInMs < 1000)
                return string.Format("{0,5:##0}ms", muteTimeInMs);
            else
                return string.Format("{0,6:##0.00}s", muteTimeInMs / 1000f);
        }
    }
}
