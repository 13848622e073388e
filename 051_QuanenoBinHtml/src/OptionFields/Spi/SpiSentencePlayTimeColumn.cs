/*
 * Fills the time column of the SPI sentence table. Mark rows (SectionType 5) show their SectionNo
 * as a three-digit number. All other rows, and rows without a type, show the stored play time.
 */
using Quaneno.Bin.Core;
namespace Quaneno.Bin.Html.OptionFields.Spi
{
    class SpiSentencePlayTimeColumn : TableColumn
    {
        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            var sectionType = target.GetOption(OptionItem.SectionType);
            if (sectionType == null)
            {
                return GetOptionPlayTime(target);
            }

            if (sectionType.GetValue() == 5)
            { //Mark, 改使用Datafile第一欄的Index
                return GetOptionMarkIndex(target);
            }

            return GetOptionPlayTime(target);

        }

        private IResult GetOptionMarkIndex(IGetOptionable target)
        {
            var markIndex = target.GetOption(OptionItem.SectionNo);
            if (markIndex == null)
            {
                return null;
            }

            return new ChangeTextResult(FormatStrMarkIndex(markIndex.GetValue()), markIndex);
        }

        private IResult GetOptionPlayTime(IGetOptionable target)
        {
            var muteTime = target.GetOption(OptionItem.SectPlayTime);
            if (muteTime == null)
            {
                return null;
            }

            // SectPlayTime must be an ITypeResult<long>; any other type throws
            // InvalidCastException.
            long muteTimeInMs = ((ITypeResult<long>)muteTime).Value;

            return new ChangeTextResult(FormatStrTime(muteTimeInMs), muteTime);
        }

        private string FormatStrMarkIndex(int markIndex)
        {
            // D03 pads to three digits, so 7 gives "007".
            return string.Format("{0:D03}", markIndex);
        }


        private string FormatStrTime(long muteTimeInMs)
        {

            // Under 1000 ms the text is whole milliseconds in width 5, as in "  250ms"; 2500 ms
            // gives "  2.50s".
            if (muteTimeInMs < 1000)
            {
                return string.Format("{0,5:##0}ms", muteTimeInMs);
            }

            return string.Format("{0,6:##0.00}s", muteTimeInMs / 1000.0f);
        }
    }
}
