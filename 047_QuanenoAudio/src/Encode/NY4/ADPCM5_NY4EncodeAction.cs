/*
 * Runs the 5-bit ADPCM search for an NY4 encode through Get5BitSortedEE and stores the chosen mode
 * on the shared encoder. It then estimates the encoded size as 15 plus 5 per code plus 5 per
 * frame, and derives ForcedToPCMFrameCount from how far that estimate falls below 8 per input
 * sample.
 */
using Quaneno.Audio.Core;
using Quaneno.Core;
using Quaneno.Util;
using System;

namespace Quaneno.Audio.Encode.NY4
{
    // 5bit encode class
    internal partial class ADPCM5_NY4EncodeAction : AbstractNY4EncodeAction
    {
        // Encode function(5bit ver.)
        internal override void SortedEE(CNY4CBR_4BitDND_5BitDND_Mute_PCM source, CNY4CBR_4BitDND_5BitDND_Mute_PCM.NY4EncodeParameter parameter, System.Threading.CancellationToken cancellationToken, IProgressHandler handler)
        {
            source.IsDifferentialMode = Get5BitSortedEE(source, parameter.FrameSize, parameter.EnableQIO, cancellationToken, new RangeProgressHandler(handler, 0, 99));

            int original_filesize = source.voiceData.PCM9bitVector.Count * 8;
            int tempEncodeSampling1 = source.TempEncodedVector.Count / parameter.FrameSize * 5;
            if (source.TempEncodedVector.Count % parameter.FrameSize != 0)
            {
                tempEncodeSampling1 += 5;
            }

            int new_size = 15 + source.TempEncodedVector.Count * 5 + tempEncodeSampling1;
            int reserved = original_filesize - new_size;
            // With QIO the quotient is floating point. Without QIO, reserved / (121 * FrameSize)
            // is integer division and truncates before scaling. The factors using this class map
            // to FactorIndex 1..4. Index 4 gives log5(5) = 1, so both terms match and the count is
            // 0; index 1 scales by 5 / log5(2) ≈ 11.6.
            source.ForcedToPCMFrameCount = parameter.EnableQIO ? (int)((reserved / (121d * parameter.FrameSize)) * (5 / Math.Log(parameter.FactorIndex + 1, 5))) - (int)((reserved / (121d * parameter.FrameSize)) * (5 / Math.Log(5, 5))) : (int)((reserved / (121 * parameter.FrameSize)) * (5 / Math.Log(parameter.FactorIndex + 1, 5))) - (int)((reserved / (121 * parameter.FrameSize)) * (5 / Math.Log(5, 5)));

            handler.ProgressChange(100);
        }

        #region Protected Methods
        protected override AbstractSynthesize Synthesize_With_QIO_Element
        {
            get { return new Synthesize5BitWithQIO(); }
        }

        protected override AbstractSynthesize Synthesize_Without_QIO_Element
        {
            get { return new Synthesize5BitWithoutQIO(); }
        }
        #endregion
    }
}
