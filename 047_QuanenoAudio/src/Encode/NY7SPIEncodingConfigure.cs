/*
 * Holds SPI settings for one VALRATRA encode, by path or raw source, and rejects an unsupported
 * factor from either constructor.
 */
using System.Threading;
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode.Factory;
using Quaneno.Core;

namespace Quaneno.Audio.Encode
{
    /// <summary>
    /// SPI settings for ChipSeries.Daltaza3_Plus; the factor is checked with the true flag.
    /// </summary>
    public class NY7SPIEncodingConfigure : AbstractSPIEncodingConfigure
    {
        /// <summary>
        /// The default factor is L048M15_R16, not the L048M14_R16 used by the non-SPI VALRATRA
        /// settings.
        /// </summary>
        public NY7SPIEncodingConfigure(string filePath, VoiceEncodingFactor factor = VoiceEncodingFactor.L048M15_R16, CancellationToken cancellationToken = default)
            : base(filePath, factor, cancellationToken)
        {
            Verify();
        }

        public NY7SPIEncodingConfigure(IRawAudioSource source, VoiceEncodingFactor factor = VoiceEncodingFactor.L048M15_R16, CancellationToken cancellationToken = default)
           : base(source, factor, cancellationToken)
        {
            Verify();
        }


        /// <summary>
        /// Runs after the base constructor has stored Factor, so it checks the caller's value.
        /// </summary>
        private void Verify()
        {
            if (!VoiceEncodingFactorFactory.IsVoiceEncodingFactorSupport(ChipSeries.Daltaza3_Plus, Factor, true))
                throw new System.Exception("set factor not support this function.");
        }
    }
}
