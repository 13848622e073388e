/*
 * Converts a step's go-on time into milliseconds or seconds, using the play clock corrected by the
 * bin file's trim percentage. A missing play clock gives null, and a missing go-on time counts as
 * 0.
 */
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.OptionFields.Ny2
{
    class Ny2VoiceMuteTimeColumn : TableColumn
    {
        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            long length = 0;
            IResult playClock = target.GetOption(OptionItem.PlayClock);
            if (playClock == null)
                return null;
            // The play clock is read as int and widened to double, so the division below is not
            // integer division.
            double clock = ((ITypeResult<int>)playClock).Value;

            IResult lenResult = target.GetOption(OptionItem.StepGoOnTime);
            if (lenResult != null)
            {
                length = ((ITypeResult<long>)lenResult).Value;
            }

            // The clock is scaled by the trim before it is used, so a trimmed chip reports a
            // different time for the same step count.
            clock *= binfile.TrimPercentage; //修正時鐘

            // Example: clock 8000, trim 1 and length 4000 give 1000 / 8000 * 4000 = 500, so 500
            // ms. Adding 0.5 before truncating rounds positive values to the nearest integer.
            int muteTime = (int)((1000 / clock * length) + 0.5); //四捨五入
            // The original go-on time result is kept under the new text.
            return new ChangeTextResult(GetTimeString(muteTime), lenResult);
        }

        private string GetTimeString(long muteTimeInMs)
        {
            // Below 1000 ms the time is right-aligned in 5 characters, so 500 gives " 500ms". From
            // 1000 up it is shown in seconds with two decimals in 6 characters, so 2000 gives "
            // 2.00s".
            if (muteTimeInMs < 1000)
                return $"{muteTimeInMs,5:##0}ms";
            else
                return $"{muteTimeInMs / 1000f,6:##0.00}s";
        }
    }
}
