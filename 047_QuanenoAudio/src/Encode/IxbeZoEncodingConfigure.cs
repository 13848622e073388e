/*
 * Holds and validates the settings for one encoding job on the CWM8836 chip series. These settings
 * are the source path or raw audio source, the sample factor, noise filter, header and end-code
 * flags, the output provider, and a software and a hardware QIO configuration. The abstract base
 * copies the caller's QIO settings, fills in missing channel lists and rejects unsupported values
 * inside its constructor, so a constructed object has already passed validation. It also owns a
 * linked cancellation source and a progress relay that re-raises reports as ProgressChange events.
 * The three concrete classes only fix constructor defaults and choose a TargetFileType.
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
    public abstract class AbstractIxbeZoEncodingConfigure : IEncodingConfigure, IAudioSourceConfigure, INoiseFilterConfigure
    {
        public event EventHandler<ProgressChangedEventArgs> ProgressChange;

        /// <summary>
        /// Each subclass returns a fixed value: V5PX, AD or SR.
        /// </summary>
        internal abstract TargetFileType TargetFileType { get; }

        /// <summary>
        /// Defaults to true, and only IxbeZoMakeADEncodingConfigure takes an argument to change it.
        /// It assigns that argument after base construction and validation have finished.
        /// </summary>
        internal bool HasEndCode { get; set; } = true;

        public string FilePath { get; }
        public VoiceEncodingFactor Factor { get; }
        public bool Split { get; }
        public bool NoiseFilterEq { get; }
        public NoiseFilterEqOptimizerType NoiseFilterEqValue { get; }
        public QioConfigure SoftwareQioConfigure { get; }
        public QioConfigure HardwareQioConfigure { get; }
        public bool HasHeader { get; }
        /// <summary>
        /// Stored as given. Unlike the NY4 and NY5 file-path constructors, no default provider is
        /// substituted here, so it may be null.
        /// </summary>
        public IOutputStreamProvider OutputStreamProvider { get; }

        /// <summary>
        /// Wraps a lambda that raises ProgressChange with this object as sender. With no
        /// subscribers, the null-conditional call turns a report into a no-op.
        /// </summary>
        internal RelayProgressHandler TotalProgress { get; }
        /// <summary>
        /// Linked to the caller's token, so it is cancelled either by that token or by Cancel().
        /// With the default token, only Cancel() can trigger it.
        /// </summary>
        private CancellationTokenSource CancellationTokenSource { get; }

        public CancellationToken Token => this.CancellationTokenSource.Token;

        public void Cancel()
        {
            this.CancellationTokenSource.Cancel();
        }

        protected AbstractIxbeZoEncodingConfigure(string filePath, VoiceEncodingFactor factor = VoiceEncodingFactor.Sample16_58770Hz, bool split = false, bool noiseFilterEq = true, NoiseFilterEqOptimizerType noiseFilterEqValue = NoiseFilterEqOptimizerType.Optimize3, bool hasHeader = true, IOutputStreamProvider outputStreamProvider = null, CancellationToken cancellationToken = default(CancellationToken), QioConfigure softwareQioConfigure = null, QioConfigure hardwareQioConfigure = null)
        {
            this.CancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            // The caller's object is cloned because VerifyQIOConfigure may fill its null channel
            // lists, and the clone keeps those writes off the caller's instance. A null argument
            // yields an enabled software configuration and a disabled hardware one.
            this.SoftwareQioConfigure = (softwareQioConfigure?.Clone() as QioConfigure) ?? new QioConfigure();
            this.HardwareQioConfigure = (hardwareQioConfigure?.Clone() as QioConfigure) ?? new QioConfigure(false);

            this.FilePath = filePath;
            this.Factor = factor;
            this.Split = split;
            this.NoiseFilterEq = noiseFilterEq;
            this.NoiseFilterEqValue = noiseFilterEqValue;
            this.HasHeader = hasHeader;
            this.OutputStreamProvider = outputStreamProvider;
            this.TotalProgress = new RelayProgressHandler((progress, state) => this.ProgressChange?.Invoke(this, new ProgressChangedEventArgs(progress, state)));

            // Runs last, after every property is set, so any unsupported value throws from the
            // constructor.
            Verify();
        }

        /// <summary>
        /// Chains with source.FilePath. Validation therefore runs before RawAudioSource is
        /// assigned, and a null source throws NullReferenceException.
        /// </summary>
        protected AbstractIxbeZoEncodingConfigure(IRawAudioSource source, VoiceEncodingFactor factor = VoiceEncodingFactor.Sample16_58770Hz, bool split = false, bool noiseFilterEq = true, NoiseFilterEqOptimizerType noiseFilterEqValue = NoiseFilterEqOptimizerType.Optimize3, bool hasHeader = true, IOutputStreamProvider outputStreamProvider = null, CancellationToken cancellationToken = default(CancellationToken), QioConfigure softwareQioConfigure = null, QioConfigure hardwareQioConfigure = null) :
            this(source.FilePath, factor, split, noiseFilterEq, noiseFilterEqValue, hasHeader, outputStreamProvider, cancellationToken, softwareQioConfigure, hardwareQioConfigure)
        {
            RawAudioSource = source;
        }

        private void Verify()
        {
            VerifyQIOConfigure(SoftwareQioConfigure);
            VerifyQIOConfigure(HardwareQioConfigure);

            // Both values are checked against CWM8836 support and a failure throws a plain
            // Exception. The noise filter value is checked even when NoiseFilterEq is false.
            if (!VoiceEncodingFactorFactory.IsVoiceEncodingFactorSupport(ChipSeries.CWM8836, Factor, false))
                throw new Exception("set factor not support this function.");
            if (!VoiceEncodingNoiseFilterEqFactory.IsVoiceEncodingNoiseFilterEqOptimizerSupport(ChipSeries.CWM8836, NoiseFilterEqValue))
                throw new Exception("set noise filter Eq value not support this function.");
        }
        /// <summary>
        /// Normalises and then checks one QIO configuration in place, and a disabled one is skipped
        /// with its lists possibly left null. A null used list becomes 0..31; every ID must lie in
        /// 0..31 and the list may hold at most 32 entries, duplicates included. So [0, 5, 40]
        /// throws on 40. A null mask list becomes empty and passes.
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

        /// <summary>
        /// True only for instances built through an IRawAudioSource constructor.
        /// </summary>
        public bool IsRawAudioSource => RawAudioSource != null;
        public IRawAudioSource RawAudioSource { get; }
    }

    /// <summary>
    /// Same defaults as the base except that noise filtering is off unless requested. Targets V5PX.
    /// </summary>
    public class IxbeZoEncodingConfigure : AbstractIxbeZoEncodingConfigure
    {
        public IxbeZoEncodingConfigure(string filePath, VoiceEncodingFactor factor = VoiceEncodingFactor.Sample16_58770Hz, bool split = false, bool noiseFilterEq = false, NoiseFilterEqOptimizerType noiseFilterEqValue = NoiseFilterEqOptimizerType.Optimize3, bool hasHeader = true, IOutputStreamProvider outputStreamProvider = null, CancellationToken cancellationToken = default(CancellationToken), QioConfigure softwareQIOConfigure = null, QioConfigure hardwareQIOConfigure = null) :
            base(filePath, factor, split, noiseFilterEq, noiseFilterEqValue, hasHeader, outputStreamProvider, cancellationToken, softwareQIOConfigure, hardwareQIOConfigure)
        { }

        public IxbeZoEncodingConfigure(IRawAudioSource source, VoiceEncodingFactor factor = VoiceEncodingFactor.Sample16_58770Hz, bool split = false, bool noiseFilterEq = false, NoiseFilterEqOptimizerType noiseFilterEqValue = NoiseFilterEqOptimizerType.Optimize3, bool hasHeader = true, IOutputStreamProvider outputStreamProvider = null, CancellationToken cancellationToken = default(CancellationToken), QioConfigure softwareQIOConfigure = null, QioConfigure hardwareQIOConfigure = null) :
            base(source, factor, split, noiseFilterEq, noiseFilterEqValue, hasHeader, outputStreamProvider, cancellationToken, softwareQIOConfigure, hardwareQIOConfigure)
        { }

        internal override TargetFileType TargetFileType => TargetFileType.V5PX;
    }
    /// <summary>
    /// Fixed settings: factor Sample13_82342Hz, no noise filter, no header, and both QIO
    /// configurations disabled so the channel checks are skipped. Only the provider, end-code flag
    /// and token are left to the caller.
    /// </summary>
    public class IxbeZoMakeADEncodingConfigure : AbstractIxbeZoEncodingConfigure
    {
        public IxbeZoMakeADEncodingConfigure(string filePath, IOutputStreamProvider outputStreamProvider = null, bool hasEndCode = true, CancellationToken cancellationToken = default) : base(filePath, factor: VoiceEncodingFactor.Sample13_82342Hz, noiseFilterEq: false, hasHeader: false, outputStreamProvider: outputStreamProvider, cancellationToken: cancellationToken, softwareQioConfigure: new QioConfigure(false), hardwareQioConfigure: new QioConfigure(false))
        {
            this.HasEndCode = hasEndCode;
        }

        public IxbeZoMakeADEncodingConfigure(IRawAudioSource source, IOutputStreamProvider outputStreamProvider = null, bool hasEndCode = true, CancellationToken cancellationToken = default) : base(source, factor: VoiceEncodingFactor.Sample13_82342Hz, noiseFilterEq: false, hasHeader: false, outputStreamProvider: outputStreamProvider, cancellationToken: cancellationToken, softwareQioConfigure: new QioConfigure(false), hardwareQioConfigure: new QioConfigure(false))
        {
            this.HasEndCode = hasEndCode;
        }

        internal override TargetFileType TargetFileType => TargetFileType.AD;
    }
    /// <summary>
    /// Like the AD variant but keeps the base factor Sample16_58770Hz, offers no end-code option,
    /// and targets SR.
    /// </summary>
    public class IxbeZoMakeSREncodingConfigure : AbstractIxbeZoEncodingConfigure
    {
        public IxbeZoMakeSREncodingConfigure(string filePath, IOutputStreamProvider outputStreamProvider = null, CancellationToken cancellationToken = default) : base(filePath, noiseFilterEq: false, hasHeader: false, outputStreamProvider: outputStreamProvider, cancellationToken: cancellationToken, softwareQioConfigure: new QioConfigure(false), hardwareQioConfigure: new QioConfigure(false))
        {
        }

        public IxbeZoMakeSREncodingConfigure(IRawAudioSource source, IOutputStreamProvider outputStreamProvider = null, CancellationToken cancellationToken = default) : base(source, noiseFilterEq: false, hasHeader: false, outputStreamProvider: outputStreamProvider, cancellationToken: cancellationToken, softwareQioConfigure: new QioConfigure(false), hardwareQioConfigure: new QioConfigure(false))
        {
        }

        internal override TargetFileType TargetFileType => TargetFileType.SR;
    }
    /// <summary>
    /// Lists the IO channels used and masked. When Enable is false, the owning configuration skips
    /// all channel filling and checks.
    /// </summary>
    public class QioConfigure : ICloneable
    {
        public static int MaxFileQioCount => 32;
        public bool Enable { get; }
        public bool FillChannel { get; }

        public System.Collections.Generic.List<int> IoUsedChannel { get; protected set; }
        public System.Collections.Generic.List<int> IoMaskChannel { get; protected set; }
        public Func<int,int,int> MaximumLevelFunction { get; }
        public Func<int, int, int> MinimumLevelFunction { get; }

        public QioConfigure(bool enable = true, System.Collections.Generic.List<int> ioUsedChannel = null, System.Collections.Generic.List<int> ioMaskChannel = null, bool fillChannel = false, Func<int, int, int> maximumLevelFunction = null, Func<int, int, int> minimumLevelFunction = null)
        {
            this.Enable = enable;
            this.IoUsedChannel = ioUsedChannel;
            this.IoMaskChannel = ioMaskChannel;
            this.FillChannel = fillChannel;
            this.MaximumLevelFunction = maximumLevelFunction;
            this.MinimumLevelFunction = minimumLevelFunction;
        }

        /// <summary>
        /// MemberwiseClone copies the flags and delegate references, and both lists are rebuilt as
        /// new List instances. After that, adding to or removing from one copy's list leaves the
        /// other untouched.
        /// </summary>
        public object Clone()
        {
            var newValue = (QioConfigure)this.MemberwiseClone();
            if (this.IoUsedChannel != null) newValue.IoUsedChannel = new System.Collections.Generic.List<int>(IoUsedChannel);
            if (this.IoMaskChannel != null) newValue.IoMaskChannel = new System.Collections.Generic.List<int>(IoMaskChannel);
            return newValue;
        }
        /// <summary>
        /// Replaces any existing list with 0..maxQio-1; for example, 32 gives the IDs 0 through 31.
        /// </summary>
        internal void SetAllIoUsedChannel(int maxQio)
        {
            this.IoUsedChannel = new System.Collections.Generic.List<int>();
            for (int i = 0; i < maxQio; i++)
            {
                this.IoUsedChannel.Add(i);
            }
        }
        /// <summary>
        /// Replaces the mask list with an empty one, which the range and count checks accept.
        /// </summary>
        internal void SetIoMaskChannel()
        {
            this.IoMaskChannel = new System.Collections.Generic.List<int>();
        }
    }
}
