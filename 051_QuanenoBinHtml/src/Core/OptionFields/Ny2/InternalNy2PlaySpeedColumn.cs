/*
 * Shows a sample-rate option in kilohertz with one decimal, plus a 4-bit speed code. The code
 * comes from sorting the rate into a bucket and inverting the bucket number.
 */
using System;
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.Core.OptionFields.Ny2
{
    internal class InternalNy2PlaySpeedColumn : TableColumn
    {
        private readonly OptionItem _option;

        public InternalNy2PlaySpeedColumn(OptionItem option)
        {
            _option = option;
        }
        public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
        {
            IResult result = target.GetOption(_option);
            if (result == null)
                return null;

            // The result must be ITypeResult<int>; any other type throws InvalidCastException.
            int sampleRate = ((ITypeResult<int>)result).Value;

            byte ch8val = ConvertFromSampleRate(sampleRate);

            // Example: 8000 falls in bucket 11 (7745 to below 8465), so the code is 15 - 11 = 4
            // and the text is "8.0 k (0x4)". Rates of 11385 and above give 0x0; rates below 4360
            // give 0xF.
            return new ChangeTextResult(String.Format("{0:F1} k (0x{1:X})", sampleRate / 1000.0, 15 - (ch8val & 15)), result);
        }

        /// <summary>
        /// Each range includes its lower bound and excludes its upper one.
        /// </summary>
        private static byte ConvertFromSampleRate(float sampleRate)
        {
            return (byte)
                (
                sampleRate < 4360 ? 0 :
                sampleRate >= 4360 && sampleRate < 4550 ? 1 :
                sampleRate >= 4550 && sampleRate < 4755 ? 2 :
                sampleRate >= 4755 && sampleRate < 5020 ? 3 :
                sampleRate >= 5020 && sampleRate < 5310 ? 4 :
                sampleRate >= 5310 && sampleRate < 5595 ? 5 :
                sampleRate >= 5595 && sampleRate < 5915 ? 6 :
                sampleRate >= 5915 && sampleRate < 6300 ? 7 :
                sampleRate >= 6300 && sampleRate < 6735 ? 8 :
                sampleRate >= 6735 && sampleRate < 7205 ? 9 :
                sampleRate >= 7205 && sampleRate < 7745 ? 10 :
                sampleRate >= 7745 && sampleRate < 8465 ? 11 :
                sampleRate >= 8465 && sampleRate < 9315 ? 12 :
                sampleRate >= 9315 && sampleRate < 10245 ? 13 :
                sampleRate >= 10245 && sampleRate < 11385 ? 14 :
                sampleRate >= 11385 ? 15 : 11
                );
        }
    }
}
