/*
 * Defines an abstract base for VALRATRA settings and three concrete kinds that differ in target
 * file type, noise filter options and the FirstSampleChange value they send down. The base stores
 * factor, path, provider and cancellation, wires TotalProgress to ProgressChange, and checks the
 * factor. Each subclass then stores its own values and runs its own private Verify on the noise
 * filter value. Because the base check runs inside the base constructor, a bad factor is reported
 * before a bad noise filter value.
 */
using System.ComponentModel;
using System.Threading;
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode.Factory;
using Quaneno.Core;

namespace Quaneno.Audio.Encode
{
    /// <summary>
    /// Shared base for the VALRATRA targets, checked against ChipSeries.Daltaza3_Plus. Each subclass
    /// picks its output type through TargetFileType.
    /// </summary>
    public abstract class AbstractNY7EncodingConfigure : IEncodingConfigure, IAudioSourceConfigure
    {
        /// <summary>
        /// Each subclass here returns a fixed value: V7X, ADSR or SR7.
        /// </summary>
        internal abstract TargetFileType TargetFileType { get; }

        protected AbstractNY7EncodingConfigure(string filePath,
                                             VoiceEncodingFactor factor = VoiceEncodingFactor.L048M14_R16,
                                             bool firstSampleChange = true,
                                             IOutputStreamProvider outputStreamProvider = null,
                                             CancellationToken cancellationToken = default)
        {
            // Linked so that cancelling the caller's token also cancels Token; Cancel only affects
            // this source.
            CancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);

            FilePath = filePath;
            Factor = factor;
            // Stored as given; the subclass path constructors put in a default file provider
            // first, while every source constructor passes its argument through and may leave this
            // null.
            OutputStreamProvider = outputStreamProvider;
            FirstSampleChange = firstSampleChange;
            // Raises ProgressChange with this object as sender; with no subscriber, each report
            // does nothing.
            TotalProgress = new RelayProgressHandler((progress, state) =>
            {
                this.ProgressChange?.Invoke(this, new ProgressChangedEventArgs(progress, state));
            });

            // This private Verify checks only the factor against ChipSeries.Daltaza3_Plus; the
            // subclass methods of the same name are separate private methods, not overrides, so
            // both run.
            Verify();
        }

        /// <summary>
        /// A null source throws NullReferenceException while source.FilePath is read for chaining.
        /// </summary>
        protected AbstractNY7EncodingConfigure(IRawAudioSource source,
                                    VoiceEncodingFactor factor = VoiceEncodingFactor.L048M14_R16,
                                    bool firstSampleChange = true,
                                    IOutputStreamProvider outputStreamProvider = null,
                                    CancellationToken cancellationToken = default)
            : this(source.FilePath,
                   factor,
                   firstSampleChange,
                   outputStreamProvider,
                   cancellationToken)
        {
            // Set after Verify has run, so it plays no part in the checks; IsRawAudioSource reads
            // it.
            RawAudioSource = source;
        }

        private void Verify()
        {
            if (!VoiceEncodingFactorFactory.IsVoiceEncodingFactorSupport(ChipSeries.Daltaza3_Plus, Factor))
                throw new System.Exception("set factor not support this function.");
        }

        public VoiceEncodingFactor Factor { get; }
        public string FilePath { get; }
        public IOutputStreamProvider OutputStreamProvider { get; }
        public bool FirstSampleChange { get; }

        public event System.EventHandler<System.ComponentModel.ProgressChangedEventArgs> ProgressChange;


        internal RelayProgressHandler TotalProgress { get; }

        private CancellationTokenSource CancellationTokenSource { get; }
        public CancellationToken Token { get { return CancellationTokenSource.Token; } }

        /// <summary>
        /// True exactly for objects built through a source constructor, because a null source fails
        /// while chaining.
        /// </summary>
        public bool IsRawAudioSource { get { return this.RawAudioSource != null; } }
        public IRawAudioSource RawAudioSource { get; }
        public void Cancel() { CancellationTokenSource.Cancel(); }
    }

    /// <summary>
    /// Always passes true for FirstSampleChange, so callers cannot turn it off for this target.
    /// </summary>
    public class NY7EncodingConfigure : AbstractNY7EncodingConfigure, INoiseFilterConfigure
    {
        /// <summary>
        /// The parameter order here is envelope, noiseFilter, split; the source constructor takes
        /// split before noiseFilter, so positional arguments do not carry over between the two.
        /// </summary>
        public NY7EncodingConfigure(string filePath,
                                                VoiceEncodingFactor factor = VoiceEncodingFactor.L048M14_R16,
                                                int envelope = 1,
                                                bool noiseFilter = true,
                                                bool split = false,
                                                bool noiseFilterEq = true,
                                                NoiseFilterEqOptimizerType noiseFilterEqValue = NoiseFilterEqOptimizerType.dB35,
                                                IOutputStreamProvider outputStreamProvider = null,
                                                CancellationToken cancellationToken = default)
            : base(filePath,
                 factor,
                 true,
                 outputStreamProvider ?? new DefaultFileOutputStreamProvider(filePath),
                 cancellationToken)
        {
            NoiseFilter = noiseFilter;
            // Envelope is stored as given, with no range check made on it here.
            Envelope = envelope;
            Split = split;
            NoiseFilterEq = noiseFilterEq;
            NoiseFilterEqValue = noiseFilterEqValue;

            // Runs after every value is assigned, so NoiseFilterEqValue is set when it is checked
            // against ChipSeries.Daltaza3_Plus.
            Verify();
        }

        /// <summary>
        /// Passes the provider through unchanged, so with none given OutputStreamProvider stays
        /// null, unlike the path form.
        /// </summary>
        public NY7EncodingConfigure(IRawAudioSource source,
                                     VoiceEncodingFactor factor = VoiceEncodingFactor.L048M14_R16,
                                     int envelope = 1,
                                     bool split = false,
                                     bool noiseFilter = true,
                                     bool noiseFilterEq = true,
                                     NoiseFilterEqOptimizerType noiseFilterEqValue = NoiseFilterEqOptimizerType.dB35,
                                     IOutputStreamProvider outputStreamProvider = null,
                                     CancellationToken cancellationToken = default)
            : base(source,
                   factor,
                   true,
                   outputStreamProvider,
                   cancellationToken)
        {
            NoiseFilter = noiseFilter;
            Envelope = envelope;
            Split = split;
            NoiseFilterEq = noiseFilterEq;
            NoiseFilterEqValue = noiseFilterEqValue;

            Verify();
        }

        private void Verify()
        {
            if (!VoiceEncodingNoiseFilterEqFactory.IsVoiceEncodingNoiseFilterEqOptimizerSupport(ChipSeries.Daltaza3_Plus, NoiseFilterEqValue))
                throw new System.Exception("set noise filter Eq value not support this function.");
        }

        /// <summary>
        /// Fixed per class; the base declares it abstract, so every concrete kind must state one.
        /// </summary>
        internal override TargetFileType TargetFileType { get { return TargetFileType.V7X; } }
        public int Envelope { get; }
        public bool NoiseFilter { get; }
        public bool Split { get; }
        public bool NoiseFilterEq { get; }
        public NoiseFilterEqOptimizerType NoiseFilterEqValue { get; }
    }

    /// <summary>
    /// Has the same settings as NY7EncodingConfigure but targets ADSR and lets the caller choose
    /// FirstSampleChange, which defaults to true.
    /// </summary>
    public class NY7MakeADSREncodingConfigure : AbstractNY7EncodingConfigure, INoiseFilterConfigure
    {
        /// <summary>
        /// Here both constructors take noiseFilter before split, and firstSampleChange comes after
        /// the provider.
        /// </summary>
        public NY7MakeADSREncodingConfigure(string filePath,
                                                VoiceEncodingFactor factor = VoiceEncodingFactor.L048M14_R16,
                                                int envelope = 1,
                                                bool noiseFilter = true,
                                                bool split = false,
                                                bool noiseFilterEq = true,
                                                NoiseFilterEqOptimizerType noiseFilterEqValue = NoiseFilterEqOptimizerType.dB35,
                                                IOutputStreamProvider outputStreamProvider = null,
                                                bool firstSampleChange = true,
                                                CancellationToken cancellationToken = default)
            : base(filePath,
                 factor,
                 firstSampleChange,
                 outputStreamProvider ?? new DefaultFileOutputStreamProvider(filePath),
                 cancellationToken)
        {
            NoiseFilter = noiseFilter;
            Envelope = envelope;
            Split = split;
            NoiseFilterEq = noiseFilterEq;
            NoiseFilterEqValue = noiseFilterEqValue;

            Verify();
        }

        /// <summary>
        /// No default provider is made for source input; a null provider is passed to the base.
        /// </summary>
        public NY7MakeADSREncodingConfigure(IRawAudioSource source,
                                     VoiceEncodingFactor factor = VoiceEncodingFactor.L048M14_R16,
                                     int envelope = 1,
                                     bool noiseFilter = true,
                                     bool split = false,
                                     bool noiseFilterEq = true,
                                     NoiseFilterEqOptimizerType noiseFilterEqValue = NoiseFilterEqOptimizerType.dB35,
                                     IOutputStreamProvider outputStreamProvider = null,
                                     bool firstSampleChange = true,
                                     CancellationToken cancellationToken = default)
            : base(source,
                   factor,
                   firstSampleChange,
                   outputStreamProvider,
                   cancellationToken)
        {
            NoiseFilter = noiseFilter;
            Envelope = envelope;
            Split = split;
            NoiseFilterEq = noiseFilterEq;
            NoiseFilterEqValue = noiseFilterEqValue;

            Verify();
        }

        /// <summary>
        /// Checks only the noise filter value; the factor was already checked by the base
        /// constructor.
        /// </summary>
        private void Verify()
        {
            if (!VoiceEncodingNoiseFilterEqFactory.IsVoiceEncodingNoiseFilterEqOptimizerSupport(ChipSeries.Daltaza3_Plus, NoiseFilterEqValue))
                throw new System.Exception("set noise filter Eq value not support this function.");
        }

        internal override TargetFileType TargetFileType { get { return TargetFileType.ADSR; } }
        public int Envelope { get; }
        public bool NoiseFilter { get; }
        public bool Split { get; }
        public bool NoiseFilterEq { get; }
        public NoiseFilterEqOptimizerType NoiseFilterEqValue { get; }
    }

    /// <summary>
    /// Source input only; FirstSampleChange is fixed to false, there are no noise filter settings,
    /// and only the base factor check applies.
    /// </summary>
    public class NY7MakeSR7EncodingConfigure : AbstractNY7EncodingConfigure
    {
        /// <summary>
        /// The factor defaults to L048M14_R16 like the others and is checked against
        /// ChipSeries.Daltaza3_Plus by the base.
        /// </summary>
        public NY7MakeSR7EncodingConfigure(IRawAudioSource source,
                                     VoiceEncodingFactor factor = VoiceEncodingFactor.L048M14_R16,
                                     IOutputStreamProvider outputStreamProvider = null,
                                     CancellationToken cancellationToken = default)
            : base(source,
                   factor,
                   false,
                   outputStreamProvider,
                   cancellationToken)
        {
        }

        internal override TargetFileType TargetFileType { get { return TargetFileType.SR7; } }
    }
}
