/*
 * Holds settings for one TELTENIX encode and SPI settings for NY8L, both checked against
 * ChipSeries.Daltaza3_Plus_Lite in their constructors. The encode settings relay TotalProgress
 * reports to ProgressChange and cancel through a source linked to the caller's token.
 */
using System.ComponentModel;
using System.Threading;
using Quaneno.Audio.Encode.Factory;
using Quaneno.Core;

namespace Quaneno.Audio.Encode
{
    /// <summary>
    /// Settings for ChipSeries.Daltaza3_Plus_Lite. When no provider is given, a default file
    /// provider built from filePath is used.
    /// </summary>
    public class TELTENIXEncodingConfigure : IEncodingConfigure, 
                                         IAudioSourceConfigure
    {
	    public TELTENIXEncodingConfigure(string filePath,
                                         VoiceEncodingFactor factor = VoiceEncodingFactor.L048M6_WAV32,
                                         bool split = false,
                                         IOutputStreamProvider outputStreamProvider = null,
                                         CancellationToken cancellationToken = default)
        {
            // Cancelling the caller's token cancels Token; Cancel here does not reach the caller's
            // token.
            CancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);

            FilePath = filePath;
            Factor = factor;
            Split = split;
            // Because the source constructor chains here, source input also gets the default
            // provider, built from source.FilePath, unlike the VALRATRA source constructors.
            OutputStreamProvider = outputStreamProvider ?? new DefaultFileOutputStreamProvider(filePath);
            
            // With no ProgressChange subscriber, each report does nothing.
            TotalProgress = new RelayProgressHandler((progress, state) =>
            {
                this.ProgressChange?.Invoke(this, new ProgressChangedEventArgs(progress, state));
            });

            // Called last so that Factor is assigned before it is checked; an unsupported factor
            // throws from the constructor.
            Verify();
        }

        /// <summary>
        /// A null source throws NullReferenceException while source.FilePath is read for chaining.
        /// </summary>
        public TELTENIXEncodingConfigure(Audio.Core.IRawAudioSource source,
                                    VoiceEncodingFactor factor = VoiceEncodingFactor.L048M6_WAV32,
                                    bool split = false,
                                    IOutputStreamProvider outputStreamProvider = null,
                                    CancellationToken cancellationToken = default)
            : this(source.FilePath,
                   factor,
                   split,
                   outputStreamProvider,
                   cancellationToken)
        {
            // Assigned after the chained constructor returns, so Verify never sees it;
            // IsRawAudioSource is true only for this route.
            RawAudioSource = source;
        }

        private void Verify()
        {
            if (!VoiceEncodingFactorFactory.IsVoiceEncodingFactorSupport(ChipSeries.Daltaza3_Plus_Lite, Factor))
                throw new System.Exception("set factor not support this function.");
        }

        public string FilePath { get; }
        public VoiceEncodingFactor Factor { get; }
        /// <summary>
        /// Only the constructor sets it, despite the private setter.
        /// </summary>
        public bool Split { get; private set; }
        public IOutputStreamProvider OutputStreamProvider { get; }

        public event System.EventHandler<ProgressChangedEventArgs> ProgressChange;

        internal RelayProgressHandler TotalProgress { get; }

        private CancellationTokenSource CancellationTokenSource { get; }
        public CancellationToken Token { get { return CancellationTokenSource.Token; } }
        public void Cancel() { CancellationTokenSource.Cancel(); }

        public bool IsRawAudioSource { get { return this.RawAudioSource != null; } }
        public Audio.Core.IRawAudioSource RawAudioSource { get; }
    }

    /// <summary>
    /// The factor is checked without the true flag that the NY6 and VALRATRA SPI settings pass.
    /// </summary>
    public class NY8LSPIEncodingConfigure : AbstractSPIEncodingConfigure
    {
        /// <summary>
        /// The default factor L048M6_WAV32 matches TELTENIXEncodingConfigure.
        /// </summary>
        public NY8LSPIEncodingConfigure(string filePath, VoiceEncodingFactor factor = VoiceEncodingFactor.L048M6_WAV32, CancellationToken cancellationToken = default)
            : base(filePath, factor, cancellationToken)
        {
            Verify();
        }

        /// <summary>
        /// Unlike the path form, factor and cancellationToken have no defaults here, so both must
        /// be passed.
        /// </summary>
        public NY8LSPIEncodingConfigure(Audio.Core.IRawAudioSource source, VoiceEncodingFactor factor, CancellationToken cancellationToken)
            : base(source, factor, cancellationToken)
        {
            Verify();
        }

        /// <summary>
        /// Runs after the base constructor, reading Factor as the base stored it.
        /// </summary>
        private void Verify()
        {
            if (!VoiceEncodingFactorFactory.IsVoiceEncodingFactorSupport(ChipSeries.Daltaza3_Plus_Lite, Factor))
                throw new System.Exception("set factor not support this function.");
        }
    }
}
