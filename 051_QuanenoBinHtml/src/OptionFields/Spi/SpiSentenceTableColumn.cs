/*
 * Labels SPI sentence table rows by SectionType: 3 gives an "M" number, 4 an "A" number, 1 gives
 * "Mute", 5 gives "Mark", and every other type a "V" number.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.OptionFields;
using Quaneno.Bin.Html.OptionFields.Section;
namespace Quaneno.Bin.Html.OptionFields.Spi
{
    class SpiSentenceTableColumn : TableColumn
    {
        private readonly DigiType _digiType;

        public SpiSentenceTableColumn(DigiType digiType)
        {
            _digiType = digiType;
        }


        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            var sectionNo = target.GetOption(OptionItem.SectionNo);
            var sectionType = target.GetOption(OptionItem.SectionType);

            string formatedText;
            // Both SectionNo and SectionType must be present. The section number is the result
            // value for every type, including Mute and Mark.
            int secNum = sectionNo.GetValue();

            var type = sectionType.GetValue();
            if (type == 3)
            {
                // Numbers are three digits in decimal or hex, so section 26 gives "M026" or
                // "M01A".
                formatedText = (_digiType == DigiType.Decimal ? string.Format("{0}{1:D3}", 'M', secNum) : string.Format("{0}{1:X3}", 'M', secNum));
            }
            else if (type == 1)
            {
                var section = binfile.GetMuteSection();

                formatedText = "Mute";
            }
            else if (type == 5)
            {
                formatedText = "Mark";
            }
            else if (type == 4)
            {
                formatedText = (_digiType == DigiType.Decimal ? string.Format("{0}{1:D3}", 'A', secNum) : string.Format("{0}{1:X3}", 'A', secNum));
            }
            else
            {
                // Type 0 and every unlisted type land here, so section 5 gives "V005".
                formatedText = (_digiType == DigiType.Decimal ? string.Format("{0}{1:D3}", 'V', secNum) : string.Format("{0}{1:X3}", 'V', secNum));
            }

            return new GeneralResult(formatedText, secNum);
        }
    }
}
