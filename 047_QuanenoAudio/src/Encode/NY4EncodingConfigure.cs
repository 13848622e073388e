/*
 * Holds and validates the settings for one NY4 encoding job on the CWM8833 chip series: source,
 * factor, frame size, interpolation, split, noise filter and a single software QIO configuration.
 * The constructor copies the caller's QIO settings and supplies a default file output provider. It
 * then validates everything before returning and throws on any unsupported value. A linked
 * cancellation source and a progress relay that raises ProgressChange are created alongside.
 */
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode.Factory;
using Quaneno.Core;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
namespace Quaneno.Audio.Encode
{
    /// <summary>
    /// Voice encoding configuration settings.
    /// </summary>
    public class NY4EncodingConfigure : IEncodingConfigure, IAudioSourceConfigure, INoiseFilterConfigure
    {
        public event EventHandler<ProgressChangedEventArgs> ProgressChange;

        public NY4VoiceFrameSize FrameSize { get; }
        public bool Interpolation { get; }
        public string FilePath { get; }
        public VoiceEncodingFactor Factor { get; }
        public bool Encrypt { get; }
        public bool Split { get; }
        public bool NoiseFilterEq { get; }
        public NoiseFilterEqOptimizerType NoiseFilterEqValue { get; }
        public IOutputStreamProvider OutputStreamProvider { get; }
        public QioConfigure SoftwareQioConfigure { get; }
        internal RelayProgressHandler TotalProgress { get; }

        private CancellationTokenSource CancellationTokenSource { get; }
        /// <summary>
        /// Cancelled by the caller's linked token or by Cancel().
        /// </summary>
        public CancellationToken Token => this.CancellationTokenSource.Token;

        public void Cancel()
        {
            this.CancellationTokenSource.Cancel();
        }

        /// <summary>
        /// Create configure for NY4 encoding.
        /// </summary>
        /// <param name="factor">Voice encoding encoding factor type</param>
        /// <param name="noiseFilterEq">Determine use filter eq noise.</param>
        /// <param name="outputStreamProvider">Output stream provider</param>
        /// <param name="noiseFilterEqValue">Optimize of noise cutting.</param>
        public NY4EncodingConfigure(string filePath, VoiceEncodingFactor factor = VoiceEncodingFactor.Sample11_51952Hz, NY4VoiceFrameSize frameSize = NY4VoiceFrameSize.FrameSize32, bool interpolation = true, bool split = false, bool noiseFilterEq = true, NoiseFilterEqOptimizerType noiseFilterEqValue = NoiseFilterEqOptimizerType.Optimize3, QioConfigure softwareQioConfigure = null, IOutputStreamProvider outputStreamProvider = null, CancellationToken cancellationToken = default)
        {
            this.CancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            // Cloned so that VerifyQIOConfigure can fill null lists without touching the caller's
            // object. A null argument yields an enabled default.
            this.SoftwareQioConfigure = (softwareQioConfigure?.Clone() as QioConfigure) ?? new QioConfigure();

            this.FilePath = filePath;
            this.Factor = factor;
            this.FrameSize = frameSize;
            this.Interpolation = interpolation;
            this.Split = split;
            this.NoiseFilterEq = noiseFilterEq;
            this.NoiseFilterEqValue = noiseFilterEqValue;
            // A null provider becomes a DefaultFileOutputStreamProvider for filePath. The
            // raw-source constructor also gets this behaviour, using source.FilePath.
            this.OutputStreamProvider = outputStreamProvider ?? new DefaultFileOutputStreamProvider(filePath);
            this.TotalProgress = new RelayProgressHandler((progress, state) => this.ProgressChange?.Invoke(this, new ProgressChangedEventArgs(progress, state)));
            Verify();
        }

        /// <summary>
        /// Chains with source.FilePath, so validation runs before RawAudioSource is set, and a null
        /// source throws NullReferenceException.
        /// </summary>
        public NY4EncodingConfigure(IRawAudioSource source, VoiceEncodingFactor factor = VoiceEncodingFactor.Sample11_51952Hz, NY4VoiceFrameSize frameSize = NY4VoiceFrameSize.FrameSize32, bool interpolation = true, bool split = false, bool noiseFilterEq = true, NoiseFilterEqOptimizerType noiseFilterEqValue = NoiseFilterEqOptimizerType.Optimize3, QioConfigure softwareQioConfigure = null, IOutputStreamProvider outputStreamProvider = null, CancellationToken cancellationToken = default) :
            this(source.FilePath, factor, frameSize, interpolation, split, noiseFilterEq, noiseFilterEqValue, softwareQioConfigure, outputStreamProvider, cancellationToken)
        {
            RawAudioSource = source;
        }

        private void Verify()
        {
            VerifyQIOConfigure(SoftwareQioConfigure);

            // Checked against CWM8833 support. NoiseFilterEqValue is checked even when
            // NoiseFilterEq is false.
            if (!VoiceEncodingFactorFactory.IsVoiceEncodingFactorSupport(ChipSeries.CWM8833, Factor, false))
                throw new Exception("set factor not support this function.");
            if (!VoiceEncodingNoiseFilterEqFactory.IsVoiceEncodingNoiseFilterEqOptimizerSupport(ChipSeries.CWM8833, NoiseFilterEqValue))
                throw new Exception("set noise filter Eq value not support this function.");
        }
        /// <summary>
        /// Follows the same flow as the CWM8836 check but allows at most 8 entries, and a null used
        /// list becomes 0..7. IDs may still range over 0..31, so [3, 20, 31] passes, while nine
        /// entries or an ID of 32 throws.
        /// </summary>
        private void VerifyQIOConfigure(QioConfigure qioConfigure)
        {
            if (!qioConfigure.Enable)
                return;

            if (qioConfigure.IoUsedChannel == null)
                qioConfigure.SetAllIoUsedChannel(8);
            if (qioConfigure.IoUsedChannel == null || qioConfigure.IoUsedChannel.Any(i => i < 0 || i > QioConfigure.MaxFileQioCount - 1) || qioConfigure.IoUsedChannel.Count > 8)
                throw new Exception($"IO channel ID should be between 0 and {QioConfigure.MaxFileQioCount - 1}");
            if (qioConfigure.IoMaskChannel == null)
                qioConfigure.SetIoMaskChannel();
            if (qioConfigure.IoMaskChannel == null || qioConfigure.IoMaskChannel.Any(i => i < 0 || i > QioConfigure.MaxFileQioCount - 1) || qioConfigure.IoMaskChannel.Count > 8)
                throw new Exception($"IO channel ID should be between 0 and {QioConfigure.MaxFileQioCount - 1}");
        }

        /// <summary>
        /// True only when built from an IRawAudioSource.
        /// </summary>
        public bool IsRawAudioSource => this.RawAudioSource != null;
        public IRawAudioSource RawAudioSource { get; }
    }
}
