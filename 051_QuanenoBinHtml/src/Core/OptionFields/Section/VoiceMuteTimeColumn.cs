/*
 * Feeds the voice time column a mute length equal to the long plus short mute lengths, e.g. 2 + 26
 * = 28. A missing long part counts as 0, and a missing short part makes the whole length 0.
 */
namespace Quaneno.Bin.Html.Core.OptionFields.Section
{
    using Quaneno.Bin.Core;

    internal class VoiceMuteTimeColumn : VoiceTimeColumn
    {
        protected override int GetLength(IGetOptionable target)
        {
            IResult longMuteResult = target.GetOption(OptionItem.LongMuteLen);
            IResult shortMuteResutl = target.GetOption(OptionItem.ShortMuteLen);

            if (shortMuteResutl == null)
                return 0;

            int length = 0;
            if (longMuteResult != null && longMuteResult.GetValue() != 0)
                length = longMuteResult.GetValue();

            length += shortMuteResutl.GetValue();
            return length;
        }
    }
}
