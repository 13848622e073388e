/*
 * Shows a section's mute length in hexadecimal, prefixing a non-zero long part: long 2 and short
 * 26 give "2H+1AH", while long 0 shows only "1AH". A missing short length yields null even if the
 * long part exists.
 */
namespace Quaneno.Bin.Html.Core.OptionFields.Section
{
    using Quaneno.Bin.Core;

    internal class VoiceMuteLengthColumn : TableColumn
    {
        protected override IResult GetOption(IGetOptionable target)
        {
            IResult longMuteResult = target.GetOption(OptionItem.LongMuteLen);
            IResult shortMuteResutl = target.GetOption(OptionItem.ShortMuteLen);

            if (shortMuteResutl == null)
                return null;

            string longPart = string.Empty;
            if (longMuteResult != null && longMuteResult.GetValue() != 0)
                longPart = string.Format("{0:X}H+", longMuteResult.GetValue());
            string shortPart = string.Format("{0:X}H", shortMuteResutl.GetValue());

            return new MultiResult(longPart + shortPart, longMuteResult, shortMuteResutl);
        }
    }
}
