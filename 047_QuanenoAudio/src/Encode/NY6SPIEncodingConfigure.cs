/*
 * Adds noise filter settings to the SPI base settings and checks them for ChipSeries.Daltaza3 once
 * both the base and this class have stored their values.
 */
using System.Threading;
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode.Factory;
using Quaneno.Core;

namespace Quaneno.Audio.Encode
{
    public class NY6SPIEncodingConfigure : AbstractSPIEncodingConfigure, INoiseFilterConfigure
    {
        /// <summary>
        /// Factor and cancellation go to the base; the noise filter values must be assigned before
        /// Verify reads NoiseFilterEqValue.
        /// </summary>
        public NY6SPIEncodingConfigure(string filePath, VoiceEncodingFactor factor = VoiceEncodingFactor.L048M12_R16, bool noiseFilterEq = true, NoiseFilterEqOptimizerType noiseFilterEqValue = NoiseFilterEqOptimizerType.dB35, CancellationToken cancellationToken = default)
            : base(filePath, factor, cancellationToken)
        {
            NoiseFilterEq = noiseFilterEq;
            NoiseFilterEqValue = noiseFilterEqValue;

            Verify();
        }

        /// <summary>
        /// The source form behaves the same way and only hands the source to the base.
        /// </summary>
        public NY6SPIEncodingConfigure(IRawAudioSource source, VoiceEncodingFactor factor = VoiceEncodingFactor.L048M12_R16, bool noiseFilterEq = true, NoiseFilterEqOptimizerType noiseFilterEqValue = NoiseFilterEqOptimizerType.dB35, CancellationToken cancellationToken = default)
            : base(source, factor, cancellationToken)
        {
            NoiseFilterEq = noiseFilterEq;
            NoiseFilterEqValue = noiseFilterEqValue;

            Verify();
        }

        public bool NoiseFilterEq { get; }
        public NoiseFilterEqOptimizerType NoiseFilterEqValue { get; }

        /// <summary>
        /// Passes true as the third factor-check argument, which the non-SPI NY6 settings do not; a
        /// factor failure is reported before a noise filter failure.
        /// </summary>
        private void Verify()
        {
            if (!VoiceEncodingFactorFactory.IsVoiceEncodingFactorSupport(ChipSeries.Daltaza3, Factor, true))
                throw new System.Exception("set factor not support this function.");
            else if (!VoiceEncodingNoiseFilterEqFactory.IsVoiceEncodingNoiseFilterEqOptimizerSupport(ChipSeries.Daltaza3, NoiseFilterEqValue))
                throw new System.Exception("set noise filter Eq value not support this function.");
        }
    }
}
