using System;
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.Core.OptionFields.Spi
{
    /// <summary>
    /// Column giving a parameter for each sentence step. For mute sections (type 0) it shows the
    /// mute length from the file's mute section list as "&lt;n&gt; ms"; other types get an empty
    /// text. A mute index beyond the list shows "Mute" instead. The value is always the section
    /// index, whatever the text.
    /// </summary>
    internal class SpiSentenceParameterField : TableColumn
    {
        private const int Mute = 0;
        
        public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
        {
            var sectionIndex = target.GetOption(Quaneno.Bin.Core.OptionItem.SP_SectionIndex);
            var sectionType = target.GetOption(Quaneno.Bin.Core.OptionItem.SP_SectionType);
            string text;

            int index = sectionIndex.GetValue();
            if (sectionType.GetValue() != Mute)
            {
                text = "";
            }
            else
            {
                var muteSection = binfile.GetMuteSection();
                if (muteSection.Count <= index)
                {
                    text = "Mute";
                }
                else
                {
                    int muteTime =
                        muteSection[index].GetOption(Quaneno.Bin.Core.OptionItem.MS_Length).GetValue();
                    text = string.Format("{0} ms", muteTime);
                }
            }

            return new GeneralResult(text, index);
        }
    }
}
