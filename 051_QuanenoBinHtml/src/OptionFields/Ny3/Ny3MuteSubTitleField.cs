/*
 * Builds the mute-section subtitle text as "( Section Count: n / max ) ". The " / max" part
 * appears only when the bin file reports a positive MuteSectionCount.
 */
using Quaneno.Bin.Core;
using System.Collections.Generic;

namespace Quaneno.Bin.Html.OptionFields.Ny3
{
    class Ny3MuteSubTitleField : AbstractOptionField
    {
        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            int count = 0;
            IList<ISectionItem> mute = binfile.GetMuteSection();
            count += mute.Count;

            // The maximum is read from the bin file, not from the target.
            IResult result = binfile.GetOption(OptionItem.MuteSectionCount);
            int value = 0;
            if (result != null)
            {
                value = result.GetValue();
            }
            string sMax = "";
            // A missing maximum, or a value of 0 or less, leaves out the "/ max" part. Example: 5
            // sections with a maximum of 16 gives "( Section Count: 5 / 16 ) ".
            if (value > 0)
            {
                sMax = $" / {value}";
            }

            // The numeric value of the result is the actual section count, not the maximum.
            return new GeneralResult($"( Section Count: {count}{sMax} ) ", count);
        }
    }
}
