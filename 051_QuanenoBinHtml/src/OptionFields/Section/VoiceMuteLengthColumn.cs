/*
 * Shows a voice's mute length in hex, putting the MSB part before it with "H+" only when that part
 * is present and nonzero. For example, MSB 1 and length 0x2A give "1H+2AH". A missing
 * VoiceMuteLength gives null.
 */
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.OptionFields.Section
{

    internal class VoiceMuteLengthColumn : TableColumn
    {
        protected override IResult GetOption(IGetOptionable target)
        {
            var mute = target.GetOption(OptionItem.VoiceMuteMSBLength);
            var mute1 = target.GetOption(OptionItem.VoiceMuteLength);
            if (mute1 == null) return null;
            var size = string.Empty;
            if (mute != null && mute.GetValue() != 0)
            {
                size = string.Format("{0:X}H+", mute.GetValue());
            }
            var size1 = string.Format("{0:X}H", mute1.GetValue());
            // The MSB entry in this array may be null.
            return new MultiResult(size + size1, new[] { mute, mute1 });
        }
    }
}
