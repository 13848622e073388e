/*
 * Reuses the voice time column with a length of VoiceMuteLength plus the MSB mute length, added as
 * is, e.g. 0x100 + 0x20 = 0x120; a missing VoiceMuteLength gives length 0.
 */
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.OptionFields.Section
{
    internal class VoiceMuteTimeColumn : VoiceTimeColumn
    {
        protected override int GetLength(IGetOptionable target)
        {
            var save = target.GetOption(OptionItem.VoiceMuteMSBLength);
            var save1 = target.GetOption(OptionItem.VoiceMuteLength);
            if (save1 == null) return 0;
            int length = 0;

            if (save != null && save.GetValue() != 0)
            {
                length = save.GetValue();
            }
            length += save1.GetValue();
            return length;
        }

    }
}
