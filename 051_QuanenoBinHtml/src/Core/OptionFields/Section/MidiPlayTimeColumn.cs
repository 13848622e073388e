/*
 * Column showing a MIDI play time. The time is read as a long, divided by the file's
 * TrimPercentage and rounded, then shown as milliseconds or seconds.
 */
using System;
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.Core.OptionFields.Section
{
    internal class MidiPlayTimeColumn : TableColumn
    {
        private readonly OptionItem _option;

        public MidiPlayTimeColumn(OptionItem option)
        {
            _option = option;
        }

        public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
        {
            IResult result = target.GetOption(_option);
            if (result == null)
            {
                return null;
            }
            // The option must hold an ITypeResult<long>; any other result type throws here.
            long playCount = ((ITypeResult<long>) result).Value;
            return new ChangeTextResult(GetTimeString((long)Math.Round(playCount/binfile.TrimPercentage)), result);
        }

        private string GetTimeString(long muteTimeInMs)
        {
            // Below 1000 the text is whole milliseconds right-aligned in 5 characters, so 850
            // gives "  850ms". Otherwise it is seconds with two decimals in 6 characters, so 2500
            // gives "  2.50s".
            if (muteTimeInMs < 1000)
            {
                return string.Format("{0,5:##0}ms", muteTimeInMs);
            }
            var time = muteTimeInMs/1000.0f;
            return string.Format("{0,6:##0.00}s", time);
        }
       
    }
}
