/*
 * Holds the rows of the IxbeZo voice file dialog and their collection. The collection turns each
 * project file into a row through CreateItem. Each row reads its factor and split/mark flags from
 * the file's encode options, then takes its sample rate, encodability and message from the read
 * audio. Moves, inserts, duplicate checks and stop are handed back to the owning collection.
 */
using System.Collections.Generic;
using Quaneno.Audio.Core;
using Quaneno.Core;
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.ViewModel.VoiceFile.IxbeZo.Option;

namespace Quaneno.QCode.Wpf.ViewModel.VoiceFile.IxbeZo
{
    /// <summary>
    /// A row of the IxbeZo voice file dialog: the coding factor and the split and mark flags,
    /// taken from the file's encode options (FACTOR, SPLIT, MARK). Split and mark exclude each
    /// other, as on the NX1 rows. The ROM size is not worked out for these chips.
    /// </summary>
    internal class IxbeZoAudioFileViewModel : AudioFileViewModel
    {
        public IxbeZoAudioFileViewModel(IQCodeFile file, IxbeZoAudioFileCollectionViewModel collection)
        {
            this.Collection = collection;
            // These callbacks are set before Load, so the flags that GetFileInfo applies already
            // pass through them. Clearing the other flag with raiseEvent false still runs that
            // flag's callback, which then finds nothing to clear.
            this.Split.ValueChangedCallBack = () =>
            {
                if (this.Split.Value && this.Mark.Value) this.Mark.SetValue(false, false);
            };
            this.Mark.ValueChangedCallBack = () =>
            {
                if (this.Mark.Value && this.Split.Value) this.Split.SetValue(false, false);
            };
            this.Load(file);
        }

        internal IxbeZoAudioFileCollectionViewModel Collection { get; }

        /// <summary>
        /// The coding factor; PCM when the file names none.
        /// </summary>
        public FactorItemViewModel Factor { get; } = new FactorItemViewModel { Value = VoiceEncodingFactor.PCM, Text = "PCM" };

        public BooleanOptionViewModel Split { get; } = new BooleanOptionViewModel();

        public BooleanOptionViewModel Mark { get; } = new BooleanOptionViewModel();

        public override string FileFilter => this.Collection.FileFilter;

        public override int Index => this.Collection.IndexOf(this);

        public override bool IsDuplicted(string path) => this.Collection.IsDuplicted(path, out var _);

        protected override void Exchange(int newIndex) => this.Collection.Exchange(this.Index, newIndex);

        protected override void InsertFile(string[] files) => this.Collection.InsertFile(this.Index, files);

        public override void ClosedPlayer() => this.Collection.StopCommand.Execute(null);

        public override void CalculateRomSize() { }

        protected override bool GetFileInfo(IAudioSource audioSource)
        {
            var options = (this.QCodeFile as IEncodableFile)?.EncodeOptions ?? new Dictionary<string, object>();
            // The factor is replaced only when FACTOR holds a VoiceEncodingFactor; otherwise the
            // previous value stays, which is PCM on a new row. A non-PCM factor is shown by its
            // numeric value.
            if (options.TryGetValue(EncodableFile.FACTOR, out var factor) && factor is VoiceEncodingFactor value)
            {
                this.Factor.Value = value;
                this.Factor.Text = value == VoiceEncodingFactor.PCM ? "PCM" : ((int)value).ToString();
            }
            // When the options set both flags, Mark wins: Split turns on first, then Mark turns on
            // and its callback clears Split.
            this.Split.SetValue(options.TryGetValue(EncodableFile.SPLIT, out var split) && split is bool s && s, false);
            this.Mark.SetValue(options.TryGetValue(EncodableFile.MARK, out var mark) && mark is bool m && m, false);
            // The options above are taken even for a missing or unreadable file, so the row keeps
            // them.
            if (audioSource == null)
            {
                this.IsMissingFile = true;
                this.Encodable = false;
                this.SampleRate = string.Empty;
                this.Message = MessageService.GetMessage(54);
                return false;
            }
            this.IsMissingFile = false;
            this.Message = null;
            this.Encodable = audioSource is IRawAudioSource;
            // For example, 44100 samples per second gives 44.1, shown as "44.10". An encoded
            // source leaves SampleRate as it was.
            if (audioSource is IRawAudioSource raw)
                this.SampleRate = (raw.Format.SamplesPerSecond / 1000f).ToString("f2");
            return true;
        }
    }

    internal class IxbeZoAudioFileCollectionViewModel : AudioFileCollectionViewModel<IxbeZoAudioFileViewModel>
    {
        /// <summary>
        /// The files the IxbeZo chips take: wave and NYW files to encode, V5PX files already
        /// encoded.
        /// </summary>
        public static readonly Quaneno.QCode.Core.FileType[] FileTypes = { Quaneno.QCode.Core.FileType.Wave, Quaneno.QCode.Core.FileType.NYW, Quaneno.QCode.Core.FileType.V5PX };

        /// <summary>
        /// The base constructor sets FileFilter before Load builds the rows, so each row can read
        /// it through its Collection.
        /// </summary>
        public IxbeZoAudioFileCollectionViewModel(string initialDirectory, IEnumerable<IQCodeFile> files)
            : base(FileTypes, initialDirectory)
        {
            this.Load(files);
        }

        protected override IxbeZoAudioFileViewModel CreateItem(IQCodeFile file) => new IxbeZoAudioFileViewModel(file, this);
    }
}
