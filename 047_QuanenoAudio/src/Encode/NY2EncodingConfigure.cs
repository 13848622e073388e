/*
 * Holds NY2 encoding settings and implements the configuration interfaces directly, without a base
 * class. The path constructor stores the file path, factor and IO flag, links a cancellation
 * source to the caller's token, wires progress reports to ProgressChange, and runs Verify against
 * the VB2 series. The raw-source constructor first runs the path constructor with source.FilePath
 * and then keeps the source, which makes IsRawAudioSource true.
 */
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode.Factory;
using Quaneno.Core;
using System;
using System.ComponentModel;
using System.Threading;

namespace Quaneno.Audio.Encode {
    public class NY2EncodingConfigure : IEncodingConfigure, IAudioSourceConfigure {
        public NY2EncodingConfigure(string filePath,
                                    VoiceEncodingFactor factor = VoiceEncodingFactor.Fourth_1nd,
                                    bool enableQio = true,
                                    System.Threading.CancellationToken cancellationToken = default) {
            // A linked source lets Cancel stop this job on its own, while a cancel on the caller's
            // token still flows into Token. With the default token, only Cancel can trigger it.
            CancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            FilePath = filePath;
            Factor = factor;
            EnableQio = enableQio;
            // Each report sent to TotalProgress becomes a ProgressChange event with this object as
            // sender. The null-conditional call skips it when no handler is attached.
            TotalProgress = new Quaneno.Core.RelayProgressHandler((int progress, object state) => ProgressChange?.Invoke(this, new ProgressChangedEventArgs(progress, state)));
            Verify();
        }

        /// <summary>
        /// source is dereferenced in the constructor chain, so a null source throws
        /// NullReferenceException. Verify has already run before RawAudioSource is set.
        /// </summary>
        public NY2EncodingConfigure(IRawAudioSource source,
                                    VoiceEncodingFactor factor = VoiceEncodingFactor.Fourth_1nd,
                                    bool enableQio = true,
                                    System.Threading.CancellationToken cancellationToken = default) : this(source.FilePath, factor, enableQio, cancellationToken) {
            RawAudioSource = source;
        }
        private void Verify() {
            // Uses the overload without a file type, so support is judged for VB2 alone.
            if (!VoiceEncodingFactorFactory.IsVoiceEncodingFactorSupport(ChipSeries.VB2, Factor))
                throw new System.Exception("set factor not support this function.");
        }
        public string FilePath { get; }

        public VoiceEncodingFactor Factor { get; }

        /// <summary>
        /// Always null, so this type supplies no output stream provider of its own.
        /// </summary>
        public IOutputStreamProvider OutputStreamProvider => null;
        public bool EnableQio { get; }

        public event EventHandler<ProgressChangedEventArgs> ProgressChange;

        internal RelayProgressHandler TotalProgress { get; }
        private CancellationTokenSource CancellationTokenSource { get; }
        public CancellationToken Token => CancellationTokenSource.Token;
        public void Cancel() {
            CancellationTokenSource.Cancel();
        }

        /// <summary>
        /// True only for objects built through the raw-source constructor.
        /// </summary>
        public bool IsRawAudioSource => RawAudioSource != null;

        public IRawAudioSource RawAudioSource { get; }

    }
}
