using System;
using System.IO;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.Service;

namespace Quaneno.QCode.Wpf.ViewModel.VoiceFile
{
    /// <summary>
    /// One row of a voice file dialog: a labelled file of the Voice File section with what the
    /// chip needs to know of it (sample rate, whether it can be encoded, its ROM size). Load reads
    /// the file and hands it to GetFileInfo, which each chip implements; a file that is missing or
    /// cannot be read is passed as null.
    /// </summary>
    internal abstract class AudioFileViewModel : ViewModelBase
    {
        string _label;
        string _fileName;
        string _sampleRate = string.Empty;
        bool _encodable;
        bool _isMissingFile;
        string _message;
        long _romSize;

        /// <summary>
        /// The file as the project holds it; its encode options are the row's starting values.
        /// </summary>
        public IQCodeFile QCodeFile { get; protected set; }

        public string Label
        {
            get { return _label; }
            set { Set(ref _label, value); }
        }

        /// <summary>
        /// The full path of the file.
        /// </summary>
        public string FileName
        {
            get { return _fileName; }
            set { Set(ref _fileName, value); }
        }

        /// <summary>
        /// The sample rate in kHz as text; empty when unknown.
        /// </summary>
        public string SampleRate
        {
            get { return _sampleRate; }
            set { Set(ref _sampleRate, value); }
        }

        /// <summary>
        /// True for a raw audio file the build encodes with the row's options; false for an
        /// already encoded or a missing file.
        /// </summary>
        public bool Encodable
        {
            get { return _encodable; }
            set { Set(ref _encodable, value); }
        }

        public bool IsMissingFile
        {
            get { return _isMissingFile; }
            set { Set(ref _isMissingFile, value); }
        }

        /// <summary>
        /// Why the file cannot be used; null when it can.
        /// </summary>
        public string Message
        {
            get { return _message; }
            set { Set(ref _message, value); }
        }

        /// <summary>
        /// The file's size in the ROM.
        /// </summary>
        public long RomSize
        {
            get { return _romSize; }
            set { Set(ref _romSize, value); }
        }

        /// <summary>
        /// The open-file filter of the files this chip takes.
        /// </summary>
        public abstract string FileFilter { get; }

        /// <summary>
        /// Position of the row in its dialog.
        /// </summary>
        public abstract int Index { get; }

        /// <summary>
        /// True when another row already holds the file.
        /// </summary>
        public abstract bool IsDuplicted(string path);

        /// <summary>
        /// Moves the row to another position.
        /// </summary>
        protected abstract void Exchange(int newIndex);

        /// <summary>
        /// Adds files as new rows at this row's position.
        /// </summary>
        protected abstract void InsertFile(string[] files);

        /// <summary>
        /// Stops the player when its window closes.
        /// </summary>
        public abstract void ClosedPlayer();

        /// <summary>
        /// Takes over what the row needs from the read file; audioSource is null when the file is
        /// missing or could not be read. False when the file cannot be used.
        /// </summary>
        protected abstract bool GetFileInfo(IAudioSource audioSource);

        public abstract void CalculateRomSize();

        /// <summary>
        /// Shows a file of the project: takes its label and path and reads it.
        /// </summary>
        public void Load(IQCodeFile file)
        {
            this.QCodeFile = file;
            this.Label = file.Label;
            this.FileName = file.FullPath;
            this.GetFileInfo(ReadAudio(file));
        }

        /// <summary>
        /// Puts another file on the row, keeping its label and options.
        /// </summary>
        public void ChangeFile(string path)
        {
            var options = (this.QCodeFile as IEncodableFile)?.EncodeOptions;
            this.Load(QCodeFileFactory.Create(this.Label, path, path, options));
        }

        static IAudioSource ReadAudio(IQCodeFile file)
        {
            if (file == null || file is MissingFile || string.IsNullOrEmpty(file.FullPath) || !File.Exists(file.FullPath))
                return null;
            try
            {
                return AudioManager.Read(file.FullPath)?.AudioSource;
            }
            catch (Exception)
            {
                return null;
            }
        }

        ICommand _browseCommand;
        ICommand _dropCommand;
        ICommand _moveUpCommand;
        ICommand _moveDownCommand;

        /// <summary>
        /// Chooses another file for the row.
        /// </summary>
        public ICommand BrowseCommand => _browseCommand ?? (_browseCommand = new RelayCommand(() =>
        {
            var info = new OpenFileInfo { Filter = this.FileFilter, Multiselect = false, InitialDirectory = Path.GetDirectoryName(this.FileName ?? string.Empty) };
            if (ShowDialogService.OpenFileDialog(info, out var paths) && !this.IsDuplicted(paths[0]))
                this.ChangeFile(paths[0]);
        }));

        /// <summary>
        /// Files dropped on the row: one file not yet in the list replaces the row's file, more
        /// files are inserted as new rows.
        /// </summary>
        public ICommand DropCommand => _dropCommand ?? (_dropCommand = new RelayCommand<string[]>(files =>
        {
            if (files == null || files.Length == 0) return;
            if (files.Length == 1)
            {
                if (!this.IsDuplicted(files[0])) this.ChangeFile(files[0]);
                return;
            }
            this.InsertFile(files);
        }));

        public ICommand MoveUpCommand => _moveUpCommand ?? (_moveUpCommand = new RelayCommand(() => this.Exchange(this.Index - 1)));

        public ICommand MoveDownCommand => _moveDownCommand ?? (_moveDownCommand = new RelayCommand(() => this.Exchange(this.Index + 1)));
    }
}
