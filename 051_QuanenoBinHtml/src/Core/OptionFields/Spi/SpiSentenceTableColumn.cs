/*
 * Column labelling each sentence step by section type. Type 4 gives M plus the index, other
 * non-zero types give V plus the index, and type 0 gives "Mute". The index is padded to three
 * digits, decimal for Dig and uppercase hex otherwise, so index 26 gives "V026" or "V01A". The
 * result value is the section index.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.Core.OptionFields.Section;

namespace Quaneno.Bin.Html.Core.OptionFields.Spi
{
    internal class SpiSentenceTableColumn : TableColumn
    {
        private readonly DigiType _digiType;

        /// <summary>
        /// Section type values compared against SP_SectionType; the order of checks lets 4 match
        /// before the general non-mute case.
        /// </summary>
        private const int Mute = 0;
        private const int Midi = 4;

        public SpiSentenceTableColumn(DigiType digiType)
        {
            _digiType = digiType;            
        }

        public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
        {
            var sectionIndex = target.GetOption(OptionItem.SP_SectionIndex);
            var sectionType = target.GetOption(OptionItem.SP_SectionType);
            string text;

            int index = sectionIndex.GetValue();
            int type = sectionType.GetValue();
            if (type == Midi)
            {
                char prefix = 'M';
                if (_digiType == DigiType.Dig)
                {
                    text = string.Format("{0}{1:D3}", prefix, index);
                }
                else
                {
                    text = string.Format("{0}{1:X3}", prefix, index);
                }
                
            }
            else if (type != Mute)
            {
                char prefix = 'V';
                if (_digiType == DigiType.Dig)
                {
                    text = string.Format("{0}{1:D3}", prefix, index);
                }
                else
                {
                    text = string.Format("{0}{1:X3}", prefix, index);
                }
            }
            else
            {
                // Mute steps show "Mute" whether or not the index falls inside the mute list.
                if (binfile.GetMuteSection().Count <= index)
                {
                    text = "Mute";
                }
                else
                {
                    text = "Mute";
                }
            }

            return new GeneralResult(text, index);
        }
    }
}
