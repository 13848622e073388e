/*
 * Describes encoding jobs as configuration objects. The abstract base holds the input path or an
 * in-memory raw source, the encoding factor, a cancellation source linked to the caller's token,
 * and a progress relay that re-raises each report as the ProgressChange event. The NX1 ADM
 * configuration derives through an NX1 base, fixes the target type to ADM and turns on DC removal
 * and silence handling. Its constructors pass every shared option to that base first, then store
 * the sample bit width and run Verify, so an instance that exists has already passed the chip
 * support checks.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using Quaneno.Audio.Core;
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using Quaneno.Audio.Telrevan;
using Quaneno.Audio.Wave;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Audio.Encode
{
    public abstract class AbstractSPIEncodingConfigure : IEncodingConfigure, IAudioSourceConfigure
    {
        /// <summary>
        /// Path-only form: no raw source is kept, so IsRawAudioSource reports false.
        /// </summary>
        protected AbstractSPIEncodingConfigure(string filePath, VoiceEncodingFactor factor, CancellationToken cancellationToken) : this(filePath, (IRawAudioSource)null, factor, cancellationToken)
        {
        }

        /// <summary>
        /// The path is read from source.FilePath before chaining, so source must not be null here;
        /// the raw source is kept and IsRawAudioSource reports true.
        /// </summary>
        protected AbstractSPIEncodingConfigure(IRawAudioSource source, VoiceEncodingFactor factor, CancellationToken cancellationToken) : this(source.FilePath, source, factor, cancellationToken)
        {
        }

        private AbstractSPIEncodingConfigure(string filePath, IRawAudioSource source, VoiceEncodingFactor factor, CancellationToken cancellationToken)
        {
            // A linked source lets Cancel stop this job's Token without cancelling the caller's
            // token, while cancelling the caller's token still cancels Token.
            CancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            RawAudioSource = source;
            FilePath = filePath;
            Factor = factor;
            // Each report made through TotalProgress is raised as ProgressChange with this
            // configure as sender; with no subscriber the null-conditional call turns the report
            // into a no-op.
            TotalProgress = new RelayProgressHandler((progress, state) => ProgressChange?.Invoke(this, new ProgressChangedEventArgs(progress, state)));
        }

        public bool IsRawAudioSource => RawAudioSource != null;

        public IRawAudioSource RawAudioSource { get; }

        public string FilePath { get; }

        public VoiceEncodingFactor Factor { get; }

        public event EventHandler<ProgressChangedEventArgs> ProgressChange;

        internal RelayProgressHandler TotalProgress { get; }

        /// <summary>
        /// This base never supplies an output stream provider.
        /// </summary>
        public IOutputStreamProvider OutputStreamProvider => null;
        private CancellationTokenSource CancellationTokenSource { get; }
        public CancellationToken Token => CancellationTokenSource.Token;

        /// <summary>
        /// Cancels only the linked source, so other work sharing the caller's token keeps running.
        /// </summary>
        public void Cancel()
        {
            CancellationTokenSource.Cancel();
        }
    }

    public class NX1ADMEncodingConfigure : AbstractNX1EncodingConfigure
    {
        /// <inheritdoc />
        public NX1ADMEncodingConfigure(string filePath, SampleBitType sampleBit = SampleBitType.Bit4,
            VoiceEncodingFactor factor = VoiceEncodingFactor.Factor06, bool split = false,
            bool noiseFilterEq = true, NoiseFilterEqOptimizerType noiseFilterEqValue = NoiseFilterEqOptimizerType.Level03,
            bool hasHeader = true, byte[] globalVoiceEncodingConfigure = null,
            QioConfigure softwareQioConfigure = null, IOutputStreamProvider outputStreamProvider = null,
            CancellationToken cancellationToken = default(CancellationToken)) : base(
            filePath, factor, split, noiseFilterEq, noiseFilterEqValue, hasHeader, globalVoiceEncodingConfigure,
            softwareQioConfigure, outputStreamProvider, cancellationToken)
        {
            // Verify runs last, after the base constructor has received the factor and noise
            // filter options that it checks.
            SampleBit = sampleBit;
            Verify();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NX1ADMEncodingConfigure"/> class.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="factor">The factor.</param>
        /// <param name="split">if set to <c>true</c> [split].</param>
        /// <param name="noiseFilterEq">if set to <c>true</c> [noise filter eq].</param>
        /// <param name="noiseFilterEqValue">The noise filter eq value.</param>
        /// <param name="hasHeader">if set to <c>true</c> [has header].</param>
        /// <param name="globalVoiceEncodingConfigure">The global voice encoding configure.</param>
        /// <param name="softwareQioConfigure">The software qio configure.</param>
        /// <param name="outputStreamProvider">The output stream provider.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        public NX1ADMEncodingConfigure(IRawAudioSource source,
            SampleBitType sampleBit = SampleBitType.Bit4, VoiceEncodingFactor factor = VoiceEncodingFactor.Factor06, bool split = false,
            bool noiseFilterEq = true, NoiseFilterEqOptimizerType noiseFilterEqValue = NoiseFilterEqOptimizerType.Level03,
            bool hasHeader = true, byte[] globalVoiceEncodingConfigure = null,
            QioConfigure softwareQioConfigure = null, IOutputStreamProvider outputStreamProvider = null,
            CancellationToken cancellationToken = default(CancellationToken)) : base(source, factor, split, noiseFilterEq, noiseFilterEqValue,
            hasHeader, globalVoiceEncodingConfigure, softwareQioConfigure, outputStreamProvider, cancellationToken)
        {
            // Same order as the path constructor: store the bit width, then validate.
            SampleBit = sampleBit;
            Verify();
        }

        /// <summary>
        /// Throws a plain Exception, which ends construction, when the NX1 factory tables reject
        /// the factor for the ADM target type or reject the noise filter EQ level. The factor is
        /// checked first, so a bad factor is reported even when the EQ level is also bad.
        /// </summary>
        private void Verify()
        {
            if (!Factory.VoiceEncodingFactorFactory.IsVoiceEncodingFactorSupport(ChipSeries.NX1, Factor, TargetFileType, false))
            {
                throw new Exception("set factor not support this function.");
            }
            if (!Factory.VoiceEncodingNoiseFilterEqFactory.IsVoiceEncodingNoiseFilterEqOptimizerSupport(ChipSeries.NX1, NoiseFilterEqValue))
            {
                throw new Exception("set noise filter Eq value not support this function.");
            }
        }

        /// <summary>
        /// Gets the target file type.
        /// </summary>
        /// <value>
        /// The target file type.
        /// </value>
        internal sealed override TargetFileType TargetFileType => TargetFileType.ADM;

        /// <summary>
        /// Bit width per sample, 4-bit by default; Verify does not check it.
        /// </summary>
        public SampleBitType SampleBit { get; }

        /// <inheritdoc />
        public override bool RemoveDC => true;

        /// <inheritdoc />
        public override bool Silence => true;

        /// <summary>
        /// Reports success without reading element.
        /// </summary>
        internal override bool SubAnalyzeConfigure(System.Xml.Linq.XElement element)
        {
            return true;
        }
    }
}
