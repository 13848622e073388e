/*
 * Produces the mute subtitle "( Section Count: N ) ", where N is the number of mute sections and
 * also the result's value.
 */
namespace Quaneno.Bin.Html.Core.OptionFields.Ny3
{
    using System.Collections.Generic;

    using Quaneno.Bin.Core;

    internal class Ny3MuteSubTitleField : AbstractOptionField
    {
        public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
        {
            int count = 0;
            IList<ISectionItem> sections = binfile.GetMuteSection();
            count += sections.Count;

            var hiddenCount = binfile.GetOption(OptionItem.HiddenMuteSentenceCount);
            int hiddenValue = 0;
            if (hiddenCount != null)
                hiddenValue = hiddenCount.GetValue();
            string text = "";
            // A hidden sentence count is appended as " / H" only when positive; for 3 sections and
            // 2 hidden the text reads "( Section Count: 3 / 2 ) ".
            if (hiddenValue > 0)
                text = string.Format(" / {0}", hiddenValue);

            return new GeneralResult(string.Format("( Section Count: {0}{1} ) ", count, text), count);
        }
    }
}
