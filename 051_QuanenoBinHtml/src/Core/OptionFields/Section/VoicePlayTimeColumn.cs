/*
 * Converts a stored tick count from the option chosen at construction into a time string. The
 * count is multiplied by the step's tick time and divided by its play speed adjusted for trim.
 * Times below 1000 ms print as padded milliseconds, longer ones as seconds with two decimals.
 */
namespace Quaneno.Bin.Html.Core.OptionFields.Section
{
    using Quaneno.Bin.Core;
    using Quaneno.Bin.Core.Options;

    internal class VoicePlayTimeColumn : TableColumn
    {
        private readonly OptionItem _option;

        public VoicePlayTimeColumn(OptionItem option)
        {
            this._option = option;
        }

        public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
        {
            IResult muteTimeResult = target.GetOption(this._option);
            if (muteTimeResult == null)
                return null;
            IResult speedResult = target.GetOption(OptionItem.StepPlaySpeed);
            IResult tickTimeResult = target.GetOption(OptionItem.PlayTickTime);

            double baseSpeed = ((ITypeResult<int>)speedResult).Value / binfile.TrimPercentage;
            double baseEnvelopeTime = ((ITypeResult<int>)tickTimeResult).Value;
            long muteTimeInMs = ((ITypeResult<long>)muteTimeResult).Value;
            // Example: count 50, tick time 20, speed 100 and trim 1.0 give 50 * 20 / 100 = 10,
            // shown as "   10ms"; the cast to long drops any fraction.
            muteTimeInMs = (long)(muteTimeInMs * baseEnvelopeTime / baseSpeed);

            return new ChangeTextResult(this.GetTimeString(muteTimeInMs), muteTimeResult);
        }

        private string GetTimeString(long muteTimeInMs)
        {
            if (muteTimeInMs < 1000)
                return string.Format("{0,5:##0}ms", muteTimeInMs);

            return string.Format("{0,6:##0.00}s", muteTimeInMs / 1000f);
        }
    }
}
