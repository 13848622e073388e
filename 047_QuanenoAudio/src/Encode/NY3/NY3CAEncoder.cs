using System;
using System.Threading;

namespace Quaneno.Audio.Encode.NY3
{
    /// <summary>
    /// NY3 encoder of the NYD_CA series. Its frame coding is not part of this source, so
    /// encoding for this series reports that instead of producing data.
    /// </summary>
    internal class NY3CAEncoder : AbstractNY3Encoder
    {
        public NY3CAEncoder(EncodeAudioSource wavInfo) : base(wavInfo, Quaneno.Core.ChipSeries.NYD_CA) { }

        internal override CompressDataResult CompressData(Quaneno.Core.VoiceEncodingFactor factor = Quaneno.Core.VoiceEncodingFactor.Factor6, bool isNewScaler = false, QIoType qIoType = QIoType.First, int iPaddedMuteCnt = 0, OptionType optionType = OptionType.Fourth_1nd, bool enableQio = true, Quaneno.Core.IProgressHandler handler = null, CancellationToken cancellationToken = default)
        {
            throw new NotSupportedException("The NY3 encoding of the NYD_CA series is not part of this library.");
        }
    }
}
