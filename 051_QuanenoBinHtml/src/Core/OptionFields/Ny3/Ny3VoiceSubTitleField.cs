/*
 * Produces the voice subtitle "( Section Count: N ) ", where N is the number of voice sections and
 * also the result's value.
 */
namespace Quaneno.Bin.Html.Core.OptionFields.Ny3
{
    using System.Collections.Generic;

    using Quaneno.Bin.Core;

    internal class Ny3VoiceSubTitleField : AbstractOptionField
    {
        public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
        {
            int count = 0;
            IList<ISectionItem> sections = binfile.GetVoiceSection();
            count += sections.Count;

            var hiddenCount = binfile.GetOption(OptionItem.HiddenVoiceSentenceCount);
            int hiddenValue = 0;
            if (hiddenCount != null)
                hiddenValue = hiddenCount.GetValue();
            string text = "";
            // A positive hidden voice sentence count adds " / H", for example "( Section Count: 5
            // / 1 ) "; zero or a missing option adds nothing.
            if (hiddenValue > 0)
                text = string.Format(" / {0}", hiddenValue);

            return new GeneralResult(string.Format("( Section Count: {0}{1} ) ", count, text), count);
        }
    }
}
