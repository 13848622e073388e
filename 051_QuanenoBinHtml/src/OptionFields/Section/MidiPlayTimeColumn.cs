/*
 * Shows a MIDI play time. It divides the stored millisecond value by the bin file's TrimPercentage
 * and rounds away from zero before formatting.
 */
using System;
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.OptionFields.Section
{
    class MidiPlayTimeColumn : TableColumn
    {
        private readonly OptionItem _option;

        public MidiPlayTimeColumn(OptionItem option)
        {
            _option = option;
        }

        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            var muteTime = target.GetOption(_option);
            if (muteTime == null)
            {
                return null;
            }
            // The option must be an ITypeResult<long>; any other type throws InvalidCastException.
            long muteTimeInMs = ((ITypeResult<long>)muteTime).Value;
            return new ChangeTextResult(GetTimeString(
                (long)Math.Round(muteTimeInMs / binfile.TrimPercentage, MidpointRounding.AwayFromZero)
                ), muteTime);
        }

        private string GetTimeString(long muteTimeInMs)
        {
            // Below 1000 ms the text is milliseconds padded to width 5, so 999 gives "  999ms";
            // 1500 gives "  1.50s".
            if (muteTimeInMs < 1000)
            {
                return string.Format("{0,5:##0}ms", muteTimeInMs);
            }
            return string.Format("{0,6:##0.00}s", muteTimeInMs / 1000.0f);
        }
    }
}
