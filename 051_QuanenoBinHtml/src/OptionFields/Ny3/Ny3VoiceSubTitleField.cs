/*
 * Builds the voice-section subtitle text as "( Section Count: n / max ) ". The " / max" part
 * appears only when the bin file reports a positive VoiceSectionCount.
 */
using Quaneno.Bin.Core;
using System.Collections.Generic;

namespace Quaneno.Bin.Html.OptionFields.Ny3
{
    class Ny3VoiceSubTitleField : AbstractOptionField
    {
        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {

            int count = 0;
            IList<ISectionItem> voice = binfile.GetVoiceSection();
            count += voice.Count;

            // The maximum is read from the bin file, not from the target.
            IResult result = binfile.GetOption(OptionItem.VoiceSectionCount);
            int value = 0;
            if (result != null)
            {
                value = result.GetValue();
            }
            string sMax = "";
            // A missing maximum, or a value of 0 or less, leaves out the "/ max" part. Example: 12
            // voices with a maximum of 64 gives "( Section Count: 12 / 64 ) ".
            if (value > 0)
            {
                sMax = $" / {value}";
            }

            // The numeric value of the result is the actual voice count.
            return new GeneralResult($"( Section Count: {count}{sMax} ) ", count);
        }
    }
}
