/*
 * Validates the settings for NY5-family jobs on the CWM8835 chip series and exposes them through
 * the encoding and audio-source interfaces. The abstract base copies the software QIO
 * configuration and creates a linked cancellation source and a ProgressChange relay. It then
 * checks the QIO channels and the factor before the constructor returns. Each concrete class fixes
 * its TargetFileType and chooses its defaults, and only NY5EncodingConfigure keeps QIO enabled by
 * default. The others pass a disabled configuration, so their channel checks are skipped. Every
 * subclass path constructor substitutes a DefaultFileOutputStreamProvider for a null provider,
 * while the source constructors pass it through unchanged.
 */
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode.Factory;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;

namespace Quaneno.Audio.Encode
{
    public abstract class AbstractNY5EncodingConfigure : IEncodingConfigure, IAudioSourceConfigure
    {
        public event EventHandler<ProgressChangedEventArgs> ProgressChange;

        /// <summary>
        /// Fixed per subclass: V5X, AD5, AD, PCT or RampTable.
        /// </summary>
        internal abstract TargetFileType TargetFileType { get; }

        public List<int> IoUsedChannel { get; protected set; }

        public string FilePath { get; }
        public VoiceEncodingFactor Factor { get; }
        public bool Split { get; }

        /// <summary>
        /// Stored as given, because the base supplies no default. It is null whenever a source
        /// constructor is called without a provider.
        /// </summary>
        public IOutputStreamProvider OutputStreamProvider { get; }

        private CancellationTokenSource CancellationTokenSource { get; }
        /// <summary>
        /// Wraps a lambda that raises ProgressChange with this object as sender. Without
        /// subscribers, a report does nothing.
        /// </summary>
        internal RelayProgressHandler TotalProgress { get; }
        public CancellationToken Token => this.CancellationTokenSource.Token;

        public void Cancel()
        {
            this.CancellationTokenSource.Cancel();
        }

        /// <summary>
        /// A clone of the caller's configuration, or an enabled default when none is given.
        /// VerifyQIOConfigure may fill its lists.
        /// </summary>
        public QioConfigure SoftwareQioConfigure { get; }

        protected AbstractNY5EncodingConfigure(string filePath, VoiceEncodingFactor factor = VoiceEncodingFactor.Sample11_51952Hz, bool split = false, QioConfigure softwareQioConfigure = null, IOutputStreamProvider outputStreamProvider = null, CancellationToken cancellationToken = default)
        {
            this.CancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            this.SoftwareQioConfigure = (softwareQioConfigure?.Clone() as QioConfigure) ?? new QioConfigure();

            this.FilePath = filePath;
            this.Factor = factor;
            this.Split = split;
            this.OutputStreamProvider = outputStreamProvider;
            this.TotalProgress = new RelayProgressHandler((progress, state) => this.ProgressChange?.Invoke(this, new ProgressChangedEventArgs(progress, state)));

            // Runs after every property is set, so an invalid factor or channel list aborts
            // construction.
            Verify();
        }

        /// <summary>
        /// Chains with source.FilePath. RawAudioSource is assigned only after validation, and a
        /// null source throws NullReferenceException.
        /// </summary>
        protected AbstractNY5EncodingConfigure(IRawAudioSource source, VoiceEncodingFactor factor = VoiceEncodingFactor.Sample11_51952Hz, bool split = false, QioConfigure softwareQioConfigure = null, IOutputStreamProvider outputStreamProvider = null, CancellationToken cancellationToken = default) : this(source.FilePath, factor, split, softwareQioConfigure, outputStreamProvider, cancellationToken)
        {
            RawAudioSource = source;
        }

        private void Verify()
        {
            VerifyQIOConfigure(SoftwareQioConfigure);

            // Only the factor is checked, since this class carries no noise filter settings.
            if (!VoiceEncodingFactorFactory.IsVoiceEncodingFactorSupport(ChipSeries.CWM8835, Factor, false))
                throw new Exception("set factor not support this function.");
        }
        /// <summary>
        /// A disabled configuration is skipped. A null used list becomes 0..31, and each list may
        /// hold at most 32 IDs in 0..31, so [1, 2, 99] throws. A null mask list becomes empty and
        /// passes.
        /// </summary>
        private void VerifyQIOConfigure(QioConfigure qioConfigure)
        {
            if (!qioConfigure.Enable)
                return;

            if (qioConfigure.IoUsedChannel == null)
                qioConfigure.SetAllIoUsedChannel(32);
            if (qioConfigure.IoUsedChannel == null || qioConfigure.IoUsedChannel.Any(i => i < 0 || i > QioConfigure.MaxFileQioCount - 1) || qioConfigure.IoUsedChannel.Count > 32)
                throw new Exception($"IO channel ID should be between 0 and {QioConfigure.MaxFileQioCount - 1}");
            if (qioConfigure.IoMaskChannel == null)
                qioConfigure.SetIoMaskChannel();
            if (qioConfigure.IoMaskChannel == null || qioConfigure.IoMaskChannel.Any(i => i < 0 || i > QioConfigure.MaxFileQioCount - 1) || qioConfigure.IoMaskChannel.Count > 32)
                throw new Exception($"IO channel ID should be between 0 and {QioConfigure.MaxFileQioCount - 1}");
        }

        public bool IsRawAudioSource => this.RawAudioSource != null;
        public IRawAudioSource RawAudioSource { get; }
    }

    public class NY5EncodingConfigure : AbstractNY5EncodingConfigure
    {
        /// <summary>
        /// The parameter order differs between the two constructors. Here the QIO configuration
        /// comes last, while the source constructor takes it before the provider, so positional
        /// calls must follow each signature.
        /// </summary>
        public NY5EncodingConfigure(string filePath, VoiceEncodingFactor factor = VoiceEncodingFactor.Sample11_51952Hz, bool split = false, IOutputStreamProvider outputStreamProvider = null, CancellationToken cancellationToken = default, QioConfigure qioConfigure = null) : base(filePath, factor, split, qioConfigure, outputStreamProvider ?? new DefaultFileOutputStreamProvider(filePath), cancellationToken)
        { }

        public NY5EncodingConfigure(IRawAudioSource source, VoiceEncodingFactor factor = VoiceEncodingFactor.Sample11_51952Hz, bool split = false, QioConfigure qioConfigure = null, IOutputStreamProvider outputStreamProvider = null, CancellationToken cancellationToken = default) : base(source, factor, split, qioConfigure, outputStreamProvider, cancellationToken)
        { }

        internal override TargetFileType TargetFileType => TargetFileType.V5X;
    }
    /// <summary>
    /// Keeps the base default factor and split, and disables QIO.
    /// </summary>
    public class NY5MakeAD5EncodingConfigure : AbstractNY5EncodingConfigure
    {
        public NY5MakeAD5EncodingConfigure(string filePath, IOutputStreamProvider outputStreamProvider = null, CancellationToken cancellationToken = default) : base(filePath, softwareQioConfigure: new QioConfigure(false), outputStreamProvider: outputStreamProvider ?? new DefaultFileOutputStreamProvider(filePath), cancellationToken: cancellationToken)
        { }

        public NY5MakeAD5EncodingConfigure(IRawAudioSource source, IOutputStreamProvider outputStreamProvider = null, CancellationToken cancellationToken = default) : base(source, softwareQioConfigure: new QioConfigure(false), outputStreamProvider: outputStreamProvider, cancellationToken: cancellationToken)
        {
        }

        internal override TargetFileType TargetFileType => TargetFileType.AD5;
    }
    /// <summary>
    /// Same fixed defaults as the AD5 variant, targeting AD.
    /// </summary>
    public class NY5MakeADEncodingConfigure : AbstractNY5EncodingConfigure
    {
        public NY5MakeADEncodingConfigure(string filePath, IOutputStreamProvider outputStreamProvider = null, CancellationToken cancellationToken = default) : base(filePath, softwareQioConfigure: new QioConfigure(false), outputStreamProvider: outputStreamProvider ?? new DefaultFileOutputStreamProvider(filePath), cancellationToken: cancellationToken)
        { }

        public NY5MakeADEncodingConfigure(IRawAudioSource source, IOutputStreamProvider outputStreamProvider = null, CancellationToken cancellationToken = default) : base(source, softwareQioConfigure: new QioConfigure(false), outputStreamProvider: outputStreamProvider, cancellationToken: cancellationToken)
        {
        }

        internal override TargetFileType TargetFileType => TargetFileType.AD;
    }
    /// <summary>
    /// Same fixed defaults, targeting PCT.
    /// </summary>
    public class NY5MakePctEncodingConfigure : AbstractNY5EncodingConfigure
    {
        public NY5MakePctEncodingConfigure(string filePath, IOutputStreamProvider outputStreamProvider = null, CancellationToken cancellationToken = default) : base(filePath, softwareQioConfigure: new QioConfigure(false), outputStreamProvider: outputStreamProvider ?? new DefaultFileOutputStreamProvider(filePath), cancellationToken: cancellationToken)
        { }

        public NY5MakePctEncodingConfigure(IRawAudioSource source, IOutputStreamProvider outputStreamProvider = null, CancellationToken cancellationToken = default) : base(source, softwareQioConfigure: new QioConfigure(false), outputStreamProvider: outputStreamProvider, cancellationToken: cancellationToken)
        { }

        internal override TargetFileType TargetFileType => TargetFileType.PCT;
    }
    /// <summary>
    /// The only fixed-target variant that lets the caller set split.
    /// </summary>
    public class NY5MakeRampEncodingConfigure : AbstractNY5EncodingConfigure
    {
        public NY5MakeRampEncodingConfigure(string filePath, bool split = false, IOutputStreamProvider outputStreamProvider = null, CancellationToken cancellationToken = default) : base(filePath, split: split, softwareQioConfigure: new QioConfigure(false), outputStreamProvider: outputStreamProvider ?? new DefaultFileOutputStreamProvider(filePath), cancellationToken: cancellationToken)
        { }

        public NY5MakeRampEncodingConfigure(IRawAudioSource source, bool split = false, IOutputStreamProvider outputStreamProvider = null, CancellationToken cancellationToken = default) : base(source, split: split, softwareQioConfigure: new QioConfigure(false), outputStreamProvider: outputStreamProvider, cancellationToken: cancellationToken)
        { }

        internal override TargetFileType TargetFileType => TargetFileType.RampTable;
    }
}
