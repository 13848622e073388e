using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Quaneno.Audio.Core;
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.Service;

namespace Quaneno.QCode.Wpf.ViewModel.VoiceFile
{
    /// <summary>
    /// The rows of a voice file dialog (the NX1, NY4, NY5, NY6, NY7 QCodeFileWindow): the files
    /// of the Voice File section in order. New files get the first free label of the form "V0",
    /// "V1" and so on. The voice file commands write the section back from Items.
    /// </summary>
    internal abstract class AudioFileCollectionViewModel<T> : ViewModelBase, IAudioFileCollectionViewModel where T : AudioFileViewModel
    {
        T _selectedItem;

        protected AudioFileCollectionViewModel(FileType[] fileTypes, string initialDirectory)
        {
            this.FileFilter = QCodeFileFactory.GetFilter(fileTypes, true);
            this.InitialDirectory = initialDirectory;
        }

        /// <summary>
        /// Adds a row for each file of the project.
        /// </summary>
        public void Load(IEnumerable<IQCodeFile> files)
        {
            foreach (var file in files ?? Enumerable.Empty<IQCodeFile>())
            {
                this.Items.Add(this.CreateItem(file));
            }
        }

        protected abstract T CreateItem(IQCodeFile file);

        public ObservableCollection<T> Items { get; } = new ObservableCollection<T>();

        /// <summary>
        /// The rows selected in the grid; an option changed on one of them is copied to the
        /// others.
        /// </summary>
        public IList<T> SelectedItems { get; } = new ObservableCollection<T>();

        public T SelectedItem
        {
            get { return _selectedItem; }
            set { Set(ref _selectedItem, value); }
        }

        public string FileFilter { get; }

        /// <summary>
        /// The folder the open-file dialog starts in; it follows the last files added.
        /// </summary>
        public string InitialDirectory { get; set; }

        public string LabelPrefix { get; set; } = "V";

        public long TotalRomSize => this.Items.Sum(o => o.RomSize);

        public event System.Action ScrollToView;

        public int IndexOf(T item) => this.Items.IndexOf(item);

        /// <summary>
        /// True when a row holds the file (paths compared without regard to case); index is its
        /// row, -1 when none.
        /// </summary>
        public bool IsDuplicted(string path, out int index)
        {
            index = -1;
            for (int i = 0; i < this.Items.Count; i++)
            {
                if (string.Equals(this.Items[i].FileName, path, StringComparison.OrdinalIgnoreCase))
                {
                    index = i;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Moves a row; positions outside the list are ignored.
        /// </summary>
        public void Exchange(int oldIndex, int newIndex)
        {
            if (oldIndex < 0 || newIndex < 0 || oldIndex >= this.Items.Count || newIndex >= this.Items.Count || oldIndex == newIndex)
                return;
            this.Items.Move(oldIndex, newIndex);
            this.SelectedItem = this.Items[newIndex];
            this.ScrollToView?.Invoke();
        }

        /// <summary>
        /// Inserts the files as new rows at index; files already in the list are skipped.
        /// </summary>
        public void InsertFile(int index, string[] files)
        {
            if (files == null) return;
            index = Math.Max(0, Math.Min(index, this.Items.Count));
            T last = null;
            foreach (var path in files)
            {
                if (string.IsNullOrWhiteSpace(path) || this.IsDuplicted(path, out var _)) continue;
                last = this.CreateItem(QCodeFileFactory.Create(this.NewLabel(), path, path));
                this.Items.Insert(index++, last);
                this.InitialDirectory = Path.GetDirectoryName(path);
            }
            if (last != null)
            {
                this.SelectedItem = last;
                this.ScrollToView?.Invoke();
            }
        }

        public void AddFiles(string[] files) => this.InsertFile(this.Items.Count, files);

        string NewLabel()
        {
            int n = 0;
            while (this.Items.Any(o => string.Equals(o.Label, this.LabelPrefix + n, StringComparison.OrdinalIgnoreCase)))
                n++;
            return this.LabelPrefix + n;
        }

        ICommand _addCommand;
        ICommand _removeCommand;
        ICommand _stopCommand;

        public ICommand AddCommand => _addCommand ?? (_addCommand = new RelayCommand(() =>
        {
            var info = new OpenFileInfo { Filter = this.FileFilter, Multiselect = true, InitialDirectory = this.InitialDirectory };
            if (ShowDialogService.OpenFileDialog(info, out var paths))
                this.AddFiles(paths);
        }));

        /// <summary>
        /// Removes the selected rows (or the current row when none is selected).
        /// </summary>
        public ICommand RemoveCommand => _removeCommand ?? (_removeCommand = new RelayCommand(() =>
        {
            var rows = this.SelectedItems.Count > 0 ? this.SelectedItems.ToList() : new List<T> { this.SelectedItem };
            foreach (var row in rows.Where(o => o != null))
                this.Items.Remove(row);
            this.SelectedItems.Clear();
            this.SelectedItem = this.Items.FirstOrDefault();
        }));

        /// <summary>
        /// Stops playing. The player toolbar of the windows is not in the sources, so nothing is
        /// played and there is nothing to stop.
        /// </summary>
        public ICommand StopCommand => _stopCommand ?? (_stopCommand = new RelayCommand(() => { }));
    }

    /// <summary>
    /// A row of the chips whose options the dialog keeps as they are in the project: the encode
    /// options of the file (factor, frame size, noise filter, optimizer, split, mark), read by the
    /// NY4, NY5, NY6 and NY7 voice file commands. The ROM size is not worked out for them.
    /// </summary>
    internal class OptionAudioFileViewModel : AudioFileViewModel
    {
        public OptionAudioFileViewModel(IQCodeFile file, OptionAudioFileCollectionViewModel collection)
        {
            this.Collection = collection;
            this.Load(file);
        }

        internal OptionAudioFileCollectionViewModel Collection { get; }

        /// <summary>
        /// The encode options by their EncodableFile key; empty for a file that takes none.
        /// </summary>
        public Dictionary<string, object> Options { get; } = new Dictionary<string, object>();

        public override string FileFilter => this.Collection.FileFilter;

        public override int Index => this.Collection.IndexOf(this);

        public override bool IsDuplicted(string path) => this.Collection.IsDuplicted(path, out var _);

        protected override void Exchange(int newIndex) => this.Collection.Exchange(this.Index, newIndex);

        protected override void InsertFile(string[] files) => this.Collection.InsertFile(this.Index, files);

        public override void ClosedPlayer() => this.Collection.StopCommand.Execute(null);

        public override void CalculateRomSize() { }

        protected override bool GetFileInfo(IAudioSource audioSource)
        {
            this.Options.Clear();
            var options = (this.QCodeFile as IEncodableFile)?.EncodeOptions;
            if (options != null)
            {
                foreach (var pair in options)
                    this.Options[pair.Key] = pair.Value;
            }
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
            if (audioSource is IRawAudioSource raw)
                this.SampleRate = (raw.Format.SamplesPerSecond / 1000f).ToString("f2");
            return true;
        }
    }

    internal class OptionAudioFileCollectionViewModel : AudioFileCollectionViewModel<OptionAudioFileViewModel>
    {
        public OptionAudioFileCollectionViewModel(FileType[] fileTypes, string initialDirectory, IEnumerable<IQCodeFile> files)
            : base(fileTypes, initialDirectory)
        {
            this.Load(files);
        }

        protected override OptionAudioFileViewModel CreateItem(IQCodeFile file) => new OptionAudioFileViewModel(file, this);
    }
}
