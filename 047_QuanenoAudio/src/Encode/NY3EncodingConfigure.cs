/*
 * Holds NY3 encoding settings for a single file or a batch of files. Every constructor links a
 * cancellation source to the caller's token, fills FileList, turns TotalProgress reports into
 * ProgressChange events, and runs Verify against the caller's chip series. The single-file
 * constructors also store the IO type and option type. The batch constructors leave those two at
 * their enum defaults and force EnableQio on. Each raw-source constructor chains to its path
 * counterpart with source.FilePath, then keeps the source for IsRawAudioSource.
 */
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode.Factory;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Quaneno.Audio.Encode {
    /// <summary>
    /// NY3 編碼參數
    /// </summary>
    public class NY3EncodingConfigure : IEncodingConfigure ,IAudioSourceConfigure{
        /// <summary>
        /// NY3 編碼參數
        /// </summary>
        public NY3EncodingConfigure(string filePath,
                                    ChipSeries series,
                                    VoiceEncodingFactor factor = VoiceEncodingFactor.Fourth_1nd,
                                    NY3.QIoType qIoType = NY3.QIoType.First,
                                    NY3.OptionType optionType = NY3.OptionType.Fourth_1nd,
                                    bool enableQio = true,
                                    System.Threading.CancellationToken cancellationToken = default) {
            // Cancel on this object or on the caller's token both cancel Token. Cancelling here
            // does not affect the caller's token.
            CancellationTokenSource = System.Threading.CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            FilePath = filePath;
            Factor = factor;
            OptionType = optionType;
            QIoType = qIoType;
            Series = series;
            EnableQio = enableQio;
            // In single-file mode the list holds exactly one entry, mapping filePath to factor.
            FileList = new Dictionary<string, VoiceEncodingFactor> { { filePath, factor } };
            TotalProgress = new Quaneno.Core.RelayProgressHandler((int progress, object state) => ProgressChange?.Invoke(this, new ProgressChangedEventArgs(progress, state)));
            Verify();
        }
        public NY3EncodingConfigure(IRawAudioSource source,
                                    ChipSeries series,
                                    VoiceEncodingFactor factor = VoiceEncodingFactor.Fourth_1nd,
                                    NY3.QIoType qIoType = NY3.QIoType.First,
                                    NY3.OptionType optionType = NY3.OptionType.Fourth_1nd,
                                    bool enableQio = true,
                                    System.Threading.CancellationToken cancellationToken = default) : this(source.FilePath, series, factor, qIoType, optionType, enableQio, cancellationToken) {
            // Runs after the chained constructor has finished, including Verify. A null source
            // fails earlier, on source.FilePath.
            RawAudioSource = source;
        }
        /// <summary>
        /// NY3 合批模式
        /// </summary>
        public NY3EncodingConfigure(string filePath,
                                    ChipSeries series,
                                    VoiceEncodingFactor factor,
                                    Dictionary<string, VoiceEncodingFactor> fileList,
                                    System.Threading.CancellationToken cancellationToken = default) {
            CancellationTokenSource = System.Threading.CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            FilePath = filePath;
            Factor = factor;
            Series = series;
            // Batch mode always enables IO, and it takes no QIoType or OptionType, so those keep
            // their default values.
            EnableQio = true;
            // A non-null fileList is stored by reference, not copied. The caller's dictionary
            // therefore becomes FileList and can be changed by the next step.
            FileList = fileList ?? new Dictionary<string, VoiceEncodingFactor> { { FilePath, Factor } };
            // Ensures the main file is in the batch. If the list already maps filePath to another
            // factor, that factor is kept. For example, { a: Eighth_1st } with filePath a and
            // factor Fourth_1nd stays at Eighth_1st.
            if (!FileList.ContainsKey(filePath))
                FileList.Add(FilePath, Factor);
            TotalProgress = new Quaneno.Core.RelayProgressHandler((int progress, object state) => ProgressChange?.Invoke(this, new ProgressChangedEventArgs(progress, state)));
            Verify();
        }
        public NY3EncodingConfigure(IRawAudioSource source,
                                    ChipSeries series,
                                    VoiceEncodingFactor factor,
                                    Dictionary<string, VoiceEncodingFactor> fileList,
                                    System.Threading.CancellationToken cancellationToken = default) : this(source.FilePath, series, factor, fileList, cancellationToken) {
            RawAudioSource = source;
        }
        private void Verify() {
            // Only the main Factor is checked against Series. The factors of the other FileList
            // entries are not passed to this check.
            if (!VoiceEncodingFactorFactory.IsVoiceEncodingFactorSupport(Series, Factor))
                throw new System.Exception("set factor not support this function.");
        }

        public ChipSeries Series { get; }
        public NY3.QIoType QIoType { get; }
        public NY3.OptionType OptionType { get; }
        /// <summary>
        /// Keys are file paths and values are their factors, and in both modes the list contains
        /// FilePath.
        /// </summary>
        public Dictionary<string, VoiceEncodingFactor> FileList { get; }
        public string FilePath { get; }
        public VoiceEncodingFactor Factor { get; }
        public bool EnableQio { get; }
        public IOutputStreamProvider OutputStreamProvider => null;




        public event EventHandler<ProgressChangedEventArgs> ProgressChange;

        internal RelayProgressHandler TotalProgress { get; }
        private System.Threading.CancellationTokenSource CancellationTokenSource { get; }
        public System.Threading.CancellationToken Token => CancellationTokenSource.Token;
        public void Cancel() {
            CancellationTokenSource.Cancel();
        }

        public bool IsRawAudioSource => RawAudioSource != null;

        public IRawAudioSource RawAudioSource { get; }

    }
}
