/*
 * Shows a voice time for the row matching this column's Order. It asks the injected service using
 * the bin file and formats non-zero times through TextFormat.ConvertToStrTime.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.OptionFields;
using Quaneno.Bin.Html.Service;
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.OptionFields.Spi
{
    class SpiVoiceTimeColumn :TableColumn
    {
        private ISpiVoiceSectionTimeService service;
        public SpiVoiceTimeColumn(ISpiVoiceSectionTimeService service) {
            this.service = service;
        }
        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            long serial = service.GetVoiceTimeFromSentenceTable(binfile, base.Order);
            // A time of 0 yields null rather than a formatted zero.
            if (serial != 0)
            {
                string result = TextFormat.ConvertToStrTime(serial);
                return new TypeResult<int>(0, 0, result);
            }
            else
            {
                return null;
            }
            
        }
    }
}
