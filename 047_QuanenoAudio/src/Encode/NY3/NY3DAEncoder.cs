using System;
using System.Threading;

namespace Quaneno.Audio.Encode.NY3
{
    /// <summary>
    /// NY3 encoder of the NYD_DA series. Its frame coding is not part of this source, so
    /// encoding for this series reports that instead of producing data.
    /// </summary>
    internal class NY3DAEncoder : AbstractNY3Encoder
    {
        public NY3DAEncoder(EncodeAudioSource wavInfo) : base(wavInfo, Quaneno.Core.ChipSeries.NYD_DA) { }

        internal override CompressDataResult CompressData(Quaneno.Core.VoiceEncodingFactor factor = Quaneno.Core.VoiceEncodingFactor.Factor6, bool isNewScaler = false, QIoType qIoType = QIoType.First, int iPaddedMuteCnt = 0, OptionType optionType = OptionType.Fourth_1nd, bool enableQio = true, Quaneno.Core.IProgressHandler handler = null, CancellationToken cancellationToken = default)
        {
            throw new NotSupportedException("The NY3 encoding of the NYD_DA series is not part of this library.");
        }
    }
}
