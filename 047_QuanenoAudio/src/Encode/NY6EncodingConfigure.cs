/*
 * Holds the settings for one NY6 encode, given as a path or a raw source, and checks them in the
 * constructor so that settings failing a check are never returned. Progress reported through the
 * internal TotalProgress handler is raised as ProgressChange with this object as sender.
 * Cancellation runs through a source linked to the caller's token. When QIO is enabled, checking
 * also fills in missing IO used and mask channel lists on the stored QioConfigure.
 */
using System.Linq;
using System.Threading;
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode.Factory;
using Quaneno.Core;

namespace Quaneno.Audio.Encode
{
    /// <summary>
    /// Encoding settings for the NY6 family, checked against ChipSeries.Daltaza3 when built; an
    /// unsupported factor, noise filter value or QIO setup throws from the constructor.
    /// </summary>
    public class NY6EncodingConfigure : IEncodingConfigure, IAudioSourceConfigure, INoiseFilterConfigure
    {
        public NY6EncodingConfigure(string filePath,
                                         VoiceEncodingFactor factor = VoiceEncodingFactor.L048M12_R16,
                                         bool split = false,
                                         bool noiseFilterEq = true,
                                         NoiseFilterEqOptimizerType noiseFilterEqValue = NoiseFilterEqOptimizerType.dB35,
                                         bool hasHeader = true,
                                         QioConfigure softwareQioConfigure = null,
                                         IQuickIOToVisioConverter quickIoToVisioConverter = null,
                                         IOutputStreamProvider outputStreamProvider = null,
                                         CancellationToken cancellationToken = default)
        {
            // Linked so that cancelling the caller's token cancels Token too, while Cancel here
            // leaves the caller's token untouched.
            CancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);

            // Stores what Clone returns, not the argument, and VerifyQIOConfigure later fills its
            // channel lists; a null argument, or a Clone result that is not a QioConfigure, gives
            // new QioConfigure(false).
            SoftwareQioConfigure = softwareQioConfigure?.Clone() as QioConfigure ?? new QioConfigure(false);

            FilePath = filePath;
            Factor = factor;
            Split = split;
            NoiseFilterEq = noiseFilterEq;
            NoiseFilterEqValue = noiseFilterEqValue;
            HasHeader = hasHeader;
            // Unlike the VALRATRA and TELTENIX settings, no default file provider is put in here, so
            // OutputStreamProvider stays null when none is passed.
            OutputStreamProvider = outputStreamProvider;
            QuickIOToVisioConverter = quickIoToVisioConverter;

            // With no ProgressChange subscriber, the null-conditional call makes each report a
            // no-op.
            TotalProgress = new RelayProgressHandler((progress, state) =>
            {
                this.ProgressChange?.Invoke(this, new System.ComponentModel.ProgressChangedEventArgs(progress, state));
            });

            // Must stay last: it reads SoftwareQioConfigure, QuickIOToVisioConverter, Factor and
            // NoiseFilterEqValue, so any of them assigned after this call would be checked as its
            // default.
            Verify();
        }

        /// <summary>
        /// source.FilePath is read while chaining, so a null source throws NullReferenceException
        /// before any check.
        /// </summary>
        public NY6EncodingConfigure(IRawAudioSource source,
                                     VoiceEncodingFactor factor = VoiceEncodingFactor.L048M12_R16,
                                     bool split = false,
                                     bool noiseFilterEq = true,
                                     NoiseFilterEqOptimizerType noiseFilterEqValue = NoiseFilterEqOptimizerType.dB35,
                                     bool hasHeader = true,
                                     QioConfigure softwareQioConfigure = null,
                                     IQuickIOToVisioConverter quickIoToVisioConverter = null,
                                     IOutputStreamProvider outputStreamProvider = null,
                                     CancellationToken cancellationToken = default)
            : this(source.FilePath,
                  factor,
                  split,
                  noiseFilterEq,
                  noiseFilterEqValue,
                  hasHeader,
                  softwareQioConfigure,
                  quickIoToVisioConverter,
                  outputStreamProvider,
                  cancellationToken)
        {
            // Assigned only after the chained constructor, including its Verify, has finished;
            // IsRawAudioSource turns true from here.
            RawAudioSource = source;
        }

        /// <summary>
        /// The order decides which error a caller sees: QIO setup first, then factor, then noise
        /// filter value, each checked against ChipSeries.Daltaza3.
        /// </summary>
        private void Verify()
        {
            VerifyQIOConfigure(SoftwareQioConfigure);

            if (!VoiceEncodingFactorFactory.IsVoiceEncodingFactorSupport(ChipSeries.Daltaza3, Factor))
                throw new System.Exception("set factor not support this function.");
            else if (!VoiceEncodingNoiseFilterEqFactory.IsVoiceEncodingNoiseFilterEqOptimizerSupport(ChipSeries.Daltaza3, NoiseFilterEqValue))
                throw new System.Exception("set noise filter Eq value not support this function.");
        }

        private void VerifyQIOConfigure(QioConfigure qioConfigure)
        {
            if (!qioConfigure.Enable)
                return;

            // With QIO enabled, a converter is required and its ChipFamily must be Daltaza3N.
            if (this.QuickIOToVisioConverter is null)
                throw new System.Exception("QIO 開啟需要 Quick-IO 轉 Q-Visio 轉換器。");

            if (this.QuickIOToVisioConverter.ChipFamily != ChipFamily.Daltaza3N)
                throw new System.Exception("Quick-IO 轉 Q-Visio 轉換器系列錯誤。");

            // A missing list is filled by SetAllIoUsedChannel(24) and then held to the same checks
            // as a supplied one; the is-null test catches a fill that left it null.
            if (qioConfigure.IoUsedChannel == null)
                qioConfigure.SetAllIoUsedChannel(24);

            // Rejects any id below 0 or above MaxFileQioCount - 1, and more than 24 entries; the
            // count case throws the same range message, for example for a list of 25 valid ids.
            if (qioConfigure.IoUsedChannel is null ||
                qioConfigure.IoUsedChannel.Any(i => i < 0 || i > QioConfigure.MaxFileQioCount - 1) ||
                qioConfigure.IoUsedChannel.Count > 24)
                throw new System.Exception($"IO channel ID should be between 0 and {QioConfigure.MaxFileQioCount - 1}");

            // The mask list follows the same fill-then-check pattern and is filled by
            // SetIoMaskChannel with no arguments.
            if (qioConfigure.IoMaskChannel == null)
                qioConfigure.SetIoMaskChannel();

            if (qioConfigure.IoMaskChannel is null ||
                qioConfigure.IoMaskChannel.Any(i => i < 0 || i > QioConfigure.MaxFileQioCount - 1) ||
                qioConfigure.IoMaskChannel.Count > 24)
                throw new System.Exception($"IO channel ID should be between 0 and {QioConfigure.MaxFileQioCount - 1}");
        }

        public IQuickIOToVisioConverter QuickIOToVisioConverter { get; }
        public string FilePath { get; }
        public VoiceEncodingFactor Factor { get; }
        public bool Split { get; }
        public bool NoiseFilterEq { get; }
        public NoiseFilterEqOptimizerType NoiseFilterEqValue { get; }
        public bool HasHeader { get; }
        public IOutputStreamProvider OutputStreamProvider { get; }

        public event System.EventHandler<System.ComponentModel.ProgressChangedEventArgs> ProgressChange;


        internal RelayProgressHandler TotalProgress { get; }

        private CancellationTokenSource CancellationTokenSource { get; }
        public CancellationToken Token { get { return CancellationTokenSource.Token; } }
        public void Cancel() { CancellationTokenSource.Cancel(); }

        public QioConfigure SoftwareQioConfigure { get; }

        /// <summary>
        /// Since a null source fails while chaining, this is true exactly for objects built with
        /// the source constructor.
        /// </summary>
        public bool IsRawAudioSource { get { return this.RawAudioSource != null; } }
        public IRawAudioSource RawAudioSource { get; }
    }
}
