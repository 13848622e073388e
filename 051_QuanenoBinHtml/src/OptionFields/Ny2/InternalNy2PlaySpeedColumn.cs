/*
 * Shows a sample rate option in kHz with one decimal place, together with a hex code taken from a
 * banded lookup. The option item to read is chosen by the constructor.
 */
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.OptionFields.Ny2
{
    class InternalNy2PlaySpeedColumn : TableColumn
    {
        private readonly OptionItem _option;

        public InternalNy2PlaySpeedColumn(OptionItem option)
        {
            _option = option;
        }
        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            IResult result = target.GetOption(_option);
            if (result == null)
                return null;

            int sampleRate = ((ITypeResult<int>)result).Value;
            // The band index is inverted as 15 minus the index. Example: 8000 is in band 0x0B
            // (7745 to 8464), so it prints "8.0 k (0x4)". Rates below 4360 print 0xF.
            return new ChangeTextResult($"{sampleRate / 1000d:F1} k (0x{15 - (ConvertFromSampleRate(sampleRate) & 0xf):X})", result);
        }

        private static byte ConvertFromSampleRate(float sampleRate)
        {
            // Each band includes its lower bound and excludes its upper bound. Any rate of 11385
            // or more maps to 0x0F.
            return (byte)(sampleRate < 4360 ? 0x00 :
                        sampleRate >= 4360 && sampleRate < 4550 ? 0x01 :
                        sampleRate >= 4550 && sampleRate < 4755 ? 0x02 :
                        sampleRate >= 4755 && sampleRate < 5020 ? 0x03 :
                        sampleRate >= 5020 && sampleRate < 5310 ? 0x04 :
                        sampleRate >= 5310 && sampleRate < 5595 ? 0x05 :
                        sampleRate >= 5595 && sampleRate < 5915 ? 0x06 :
                        sampleRate >= 5915 && sampleRate < 6300 ? 0x07 :
                        sampleRate >= 6300 && sampleRate < 6735 ? 0x08 :
                        sampleRate >= 6735 && sampleRate < 7205 ? 0x09 :
                        sampleRate >= 7205 && sampleRate < 7745 ? 0x0A :
                        sampleRate >= 7745 && sampleRate < 8465 ? 0x0B :
                        sampleRate >= 8465 && sampleRate < 9315 ? 0x0C :
                        sampleRate >= 9315 && sampleRate < 10245 ? 0x0D :
                        sampleRate >= 10245 && sampleRate < 11385 ? 0x0E :
                        sampleRate >= 11385 ? 0x0F : 0x0B);
        }
    }
}
