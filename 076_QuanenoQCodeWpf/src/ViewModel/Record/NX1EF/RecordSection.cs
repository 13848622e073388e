/*
 * Models a list of recording sections and estimates how much memory each one needs.
 * RecordSectionCollection holds the sections together with shared SBC1 and ADPCM option objects;
 * when those options report an erase or talk-back change, Resize asks every section to recompute
 * its size. Each RecordSection turns its length, sample rate, algorithm, erase mode and storage
 * type into an aligned byte size with GetSize, and back into a whole-number maximum time with
 * GetMaxTime. Edits to Algorithm, Storage or Length on one section are copied to the other
 * selected sections, and the collection re-raises its length totals whenever a section's selection
 * or length changes.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Quaneno.QCode.Core;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace Quaneno.QCode.Wpf.ViewModel.Record.NX1EF
{
    /// <summary>
    /// Storages lists the storage types a section may choose; the owner replaces it to offer more
    /// than Flash.
    /// </summary>
    class RecordSectionCollection : ObservableCollection<RecordSection>
    {
        public bool MIC { get; set; } = true;
        public IList<StorageType> Storages { get; set; } = new List<StorageType>() { StorageType.Flash };

        /// <summary>
        /// The handlers keep section sizes current: erase and talk-back both feed into GetSize, so
        /// a change in either option re-sizes every section.
        /// </summary>
        public RecordSectionCollection(NX1.RecordOption_SBC1 sbc1, NX1.RecordOption_ADPCM adpcm)
        {
            this.SBC1 = sbc1;
            this.ADPCM = adpcm;
            this.ADPCM.EreaseChanged += (e) => { Resize(); };
            this.ADPCM.TalkBackChanged += (e) => { Resize(); };
            this.SBC1.EreaseChanged += (e) => { Resize(); };
        }

        #region Option
        public NX1.RecordOption_SBC1 SBC1 { get; }
        public NX1.RecordOption_ADPCM ADPCM { get; }
        #endregion
        #region Propertys
        void RaisePropertyChanged(string name)
        {
            this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(name));
        }
        /// <summary>
        /// Returns the first label "Rec0", "Rec1", ... that no existing section uses, compared
        /// case-insensitively against the whole label. With "Rec0" and "rec1" present it returns
        /// "Rec2".
        /// </summary>
        string GenerateLabel()
        {
            for (UInt16 i = 0; i <= UInt16.MaxValue; i++)
            {
                string label = "Rec" + i.ToString(System.Globalization.CultureInfo.InvariantCulture);
                if (this.FirstOrDefault(o => Regex.IsMatch(o.Label, "^" + label + "$", RegexOptions.IgnoreCase)) == default(RecordSection))
                {
                    return label;
                }
            }
            return null;
        }
        object _SelectedItem;
        public object SelectedItem
        {
            get => _SelectedItem;
            set
            {
                if (_SelectedItem != value)
                {
                    _SelectedItem = value;
                    RaisePropertyChanged("SelectedItem");
                }
            }
        }
        /// <summary>
        /// Built as a new list on each read, so callers can remove items from the collection while
        /// iterating it.
        /// </summary>
        public IList<RecordSection> SelectedItems => this.Where(o => o.IsSelected).ToList();
        /// <summary>
        /// Null unless exactly one section is selected, which is what the move commands require.
        /// </summary>
        public RecordSection CurrentItem => (SelectedItems.Count == 1) ? SelectedItems[0] : null;

        /// <summary>
        /// Sums the aligned Size of all sections, e.g. two 20480-byte sections give "40960 bytes".
        /// </summary>
        public string TotalLength
        {
            get
            {

                int total = 0;
                foreach (var item in this)
                {
                    total += item.Size;
                }
                return $"{total} bytes";
            }
        }
        public string SelectedLength
        {
            get
            {
                int total = 0;
                foreach (var item in SelectedItems)
                {
                    total += item.Size;
                }
                return $"{total} bytes";
            }
        }
        #endregion

        /// <summary>
        /// Used when an option that affects every section changes; totals are re-raised afterwards
        /// because section sizes may have changed.
        /// </summary>
        public void Resize()
        {
            foreach (var item in this) item.ReSize();
            RaisePropertyChanged("SelectedLength");
            RaisePropertyChanged("TotalLength");
        }

        #region Commands
        ICommand _inverseSelectionCommand;
        public ICommand InverseSelectionCommand
        {
            get
            {
                // Enabled only when something is selected; each section's flag is flipped, so
                // selected sections become unselected and the rest become selected.
                return _inverseSelectionCommand ?? (_inverseSelectionCommand = new RelayCommand(InverseSelection,
                    () => SelectedItems.Count > 0));
            }
        }
        void InverseSelection()
        {
            foreach (var item in this)
            {
                item.IsSelected = !item.IsSelected;
            }
        }

        ICommand _moveUpCommand;
        public ICommand MoveUpCommand
        {
            get
            {
                // Enabled only for a single selected section that is not first; MoveItem keeps the
                // same instance, so its selection survives the move.
                return _moveUpCommand ?? (_moveUpCommand = new RelayCommand(MoveUp,
                    () => this.CurrentItem != null && IndexOf(CurrentItem) > 0));
            }
        }
        void MoveUp()
        {
            int i = IndexOf(CurrentItem);
            MoveItem(i, i - 1);
        }
        ICommand _moveDownCommand;
        public ICommand MoveDownCommand
        {
            get
            {
                // Mirror of MoveUp: the single selected section must not be the last.
                return _moveDownCommand ?? (_moveDownCommand = new RelayCommand(MoveDown,
                    () => this.CurrentItem != null && IndexOf(CurrentItem) < (Count - 1)));
            }
        }
        void MoveDown()
        {
            int i = IndexOf(CurrentItem);
            MoveItem(i, i + 1);
        }
        ICommand _addCommand;
        public ICommand AddCommand
        {
            get
            {
                return _addCommand ?? (_addCommand = new RelayCommand(
                    () =>
                    {
                        Add(GenerateLabel(), 10);
                    }));
            }
        }
        /// <summary>
        /// New sections start selected, use PCM when MIC is true and Subband otherwise, and become
        /// SelectedItem.
        /// </summary>
        void Add(string label, int length)
        {
            var vm = new RecordSection(this)
            {
                Label = label,
                Length = length,
                IsSelected = true,
                Algorithm = this.MIC ? RecordAlgorithm.PCM : RecordAlgorithm.Subband
            };
            AddSection(vm);
            SelectedItem = vm;
            RaisePropertyChanged("SelectedLength");
            RaisePropertyChanged("TotalLength");
        }
        /// <summary>
        /// Subscribing before adding makes selection and length edits on the section update the
        /// collection totals; sections added through other paths are not watched.
        /// </summary>
        public void AddSection(RecordSection vm)
        {
            vm.PropertyChanged += Vm_PropertyChanged;
            this.Add(vm);
        }

        private void Vm_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // IsSelected changes only the selected total; Length changes both totals.
            if (sender is RecordSection)
            {
                if (e.PropertyName == "IsSelected")
                {
                    RaisePropertyChanged("SelectedLength");
                }
                if (e.PropertyName == "Length")
                {
                    RaisePropertyChanged("SelectedLength");
                    RaisePropertyChanged("TotalLength");
                }
            }
        }

        ICommand _deleteCommand;
        public ICommand DeleteCommand
        {
            get
            {
                return _deleteCommand ?? (_deleteCommand = new RelayCommand(Delete,
                    () => SelectedItems.Count > 0));
            }
        }
        void Delete()
        {
            // SelectedItems is a copy, so removing each entry does not disturb the loop.
            foreach (var item in SelectedItems)
            {
                this.Remove(item);
            }
            RaisePropertyChanged("SelectedLength");
            RaisePropertyChanged("TotalLength");
        }
        #endregion

        ICommand _cellBeginningEditCommand;

        public ICommand CellBeginningEditCommand
        {
            get
            {
                return _cellBeginningEditCommand ?? (_cellBeginningEditCommand = new RelayCommand<DataGridBeginningEditEventArgs>(CellBeginningEdit));
            }
        }
        void CellBeginningEdit(DataGridBeginningEditEventArgs e)
        {
            // Editing is allowed only in the column at display index 2; every other column cancels
            // the edit.
            e.Cancel = e.Column.DisplayIndex != 2;
        }
    }
    class RecordSection : ViewModelBase
    {
        /// <summary>
        /// Only these three algorithms are accepted by the Algorithm setter.
        /// </summary>
        public IList<RecordAlgorithm> Algorithms { get; } =
            new List<RecordAlgorithm>() { RecordAlgorithm.PCM, RecordAlgorithm.ADPCM5, RecordAlgorithm.Subband };

        RecordAlgorithm _algorithm = RecordAlgorithm.PCM;
        int _sampleRate = 16000;
        bool _VoiceRecord = true;
        int _MaxLength = 1000;

        /// <summary>
        /// Sections using ADPCM5 follow the shared ADPCM sample rate; other algorithms ignore the
        /// event.
        /// </summary>
        public RecordSection(RecordSectionCollection collection)
        {
            this.Parent = collection;
            this.Parent.ADPCM.SampleRateChanged += (value) => 
            {
                if (Algorithm == RecordAlgorithm.ADPCM5) SampleRate = value;
            };
        }

        private RecordSectionCollection Parent { get; }

        #region Property
        bool _isSelected;
        /// <summary>
        /// 是否選取
        /// </summary>
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    RaisePropertyChanged("IsSelected");
                }
            }
        }
        string _label;
        /// <summary>
        /// 錄音標籤
        /// </summary>
        public string Label
        {
            get => _label;
            set
            {
                // Leading and trailing spaces are removed; an empty or blank label is ignored and
                // the old one kept.
                value = value.Trim();
                if (_label != value && !string.IsNullOrEmpty(value))
                {
                    _label = value;
                    RaisePropertyChanged("Label");
                }
            }
        }
        StorageType _Storage;
        int _length;
        int _size;
        int _max;
        string _message;
        /// <summary>
        /// 取樣頻率
        /// </summary>
        public int SampleRate
        {
            get => _sampleRate;
            set
            {
                // A new rate changes the byte size, so ReSize runs before the notifications.
                if (_sampleRate != value)
                {
                    _sampleRate = value;
                    ReSize();
                    RaisePropertyChanged("SampleRate");
                    RaisePropertyChanged("SampleRateKHz");
                }
            }
        }
        public string SampleRateKHz
        {
            get
            {
                // Subband sections hold -1 here, so they show an empty kHz value; 16000 shows as
                // "16".
                if (this.SampleRate <= 0) return string.Empty;
                return $"{SampleRate / 1000}";
            }
        }
        /// <summary>
        /// 錄音演算法
        /// </summary>
        public RecordAlgorithm Algorithm
        {
            get => _algorithm;
            set
            {
                // Values outside Algorithms or equal to the current one are ignored; the equality
                // check also stops the copy to other selected sections from recursing back.
                if (_algorithm != value && Algorithms.Contains(value))
                {
                    _algorithm = value;
                    RaisePropertyChanged("Algorithm");
                    // Subband has no sample rate or voice recording; PCM takes its rate from the
                    // SBC1 options and ADPCM5 from the ADPCM options.
                    if (Algorithm == RecordAlgorithm.Subband)
                    {
                        SampleRate = -1;
                        VoiceRecord = false;
                    }
                    else
                    {
                        SampleRate = (this.Algorithm == RecordAlgorithm.ADPCM5) ? Parent.ADPCM.SampleRate : Parent.SBC1.SampleRate;
                        VoiceRecord = true;
                    }
                    // The whole collection is re-sized, because SampleRate re-sizes this section
                    // only when the rate actually changed.
                    Parent.Resize();
                    RaisePropertyChanged("MemorySize");
                    // The new algorithm is copied to every other selected section, so one edit
                    // applies to the whole selection.
                    foreach (var item in Parent.SelectedItems)
                    {
                        if (item != this)
                        {
                            item.Algorithm = value;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 是否有語音錄音
        /// </summary>
        public bool VoiceRecord
        {
            get => _VoiceRecord;
            set
            {
                if (_VoiceRecord != value)
                {
                    _VoiceRecord = value;
                    RaisePropertyChanged("VoiceRecord");
                }
            }
        }
        /// <summary>
        /// 記憶體類型
        /// </summary>
        public virtual IList<StorageType> Storages => Parent.Storages;
        /// <summary>
        /// 記憶體類型
        /// </summary>
        public StorageType Storage
        {
            get
            {
                return _Storage;
            }
            set
            {
                // A type not offered by Parent.Storages is ignored, as is a repeat of the current
                // value.
                if (_Storage != value && Storages.Contains(value))
                {
                    _Storage = value;
                    ReSize();
                    RaisePropertyChanged("Storage");
                    foreach (var item in Parent.SelectedItems)
                    {
                        if (item != this)
                        {
                            item.Storage = value;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 錄音長度
        /// </summary>
        public int Length
        {
            get => _length;
            set
            {
                if (_length != value)
                {
                    // ReSize runs before the notification, so the collection, reacting to
                    // "Length", totals the new size.
                    _length = value;
                    ReSize();
                    RaisePropertyChanged("Length");
                    // Copied to the other selected sections; each copy stops once a section's
                    // length already equals the value.
                    foreach (var item in Parent.SelectedItems)
                    {
                        if (item != this)
                        {
                            item.Length = value;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 記憶體大小
        /// </summary>
        public int Size
        {
            get => _size;
            set
            {
                if (_size != value)
                {
                    _size = value;
                    // Max is the whole number of time units that fit in the aligned size, e.g.
                    // 20480 bytes of PCM at 16000 gives 10.
                    Max = GetMaxTime(value, this.SampleRate, Algorithm, this.Parent.ADPCM.TalkBack);
                    RaisePropertyChanged("Size");
                    RaisePropertyChanged("MemorySize");
                }
            }
        }
        /// <summary>
        /// Max時間
        /// </summary>
        public int Max
        {
            get
            {
                return _max;
            }
            set
            {
                if (_max != value)
                {
                    _max = value;
                    RaisePropertyChanged("Max");
                }
            }
        }
        /// <summary>
        /// 最大時間
        /// </summary>
        public int MaxLength
        {
            get => _MaxLength;
            set
            {
                if (_MaxLength != value)
                {
                    _MaxLength = value;
                    RaisePropertyChanged("MaxLength");
                    // Lowering the limit below the current length clamps the length to it, which
                    // re-sizes and propagates again through the Length setter.
                    if (Length > MaxLength) Length = MaxLength;
                }
            }
        }
        public string MemorySize
        {
            get
            {
                // Subband sizes do not depend on time, so no maximum is shown; PCM with length 10
                // at 16000 on Flash shows "20480 bytes (Max: 10 s)".
                if (this.Algorithm != RecordAlgorithm.Subband)
                    return $"{this.Size} bytes (Max: {this.Max} s)";
                else return $"{this.Size} bytes";
            }
        }
        /// <summary>
        /// 訊息
        /// </summary>
        public string Message
        {
            get => _message;
            set
            {
                if (_message != value)
                {
                    _message = value;
                    RaisePropertyChanged("Message");
                }
            }
        }
        /// <summary>
        /// 是否即時抹除
        /// </summary>
        public bool Erase
        {
            // ADPCM5 sections read the erase setting from the ADPCM options; all others read it
            // from SBC1.
            get
            {
                if (this.Algorithm != RecordAlgorithm.ADPCM5)
                    return Parent.SBC1.Erase;
                else
                    return Parent.ADPCM.Erase;
            }
        }
        #endregion
        /// <summary>
        /// 重新取得Size
        /// </summary>
        public void ReSize()
        {
            // Recomputes Size for the current Length. For algorithms other than Subband it also
            // sets MaxLength to the time that fits in a 1000-unit block. With PCM at 16000 on
            // Flash that block is 2020352 bytes, and MaxLength comes out as 1000.
            this.Size = GetSize(this.Length, SampleRate, this.Algorithm, this.Erase, Storage, this.Parent.ADPCM.TalkBack);
            if (Algorithm != RecordAlgorithm.Subband)
            {
                int blockSize = GetSize(1000, this.SampleRate, this.Algorithm, this.Erase, Storage, this.Parent.ADPCM.TalkBack);
                this.MaxLength = GetMaxTime(blockSize, this.SampleRate, this.Algorithm, this.Parent.ADPCM.TalkBack);
            }
        }
        /// <summary>
        /// 取得對齊大小
        /// </summary>
        /// <param name="storage">記憶體類型</param>
        /// <param name="realtimeErase">是否即時抹除</param>
        /// <returns></returns>
        static int Aligment(StorageType storage, bool realtimeErase)
        {
            // Flash aligns to 512 bytes; any other storage aligns to 4096 bytes with real-time
            // erase or to 65536 without it.
            switch (storage)
            {
                default:
                    return realtimeErase ? 4096 : 65536;
                case StorageType.Flash:
                    return 512;
            }
        }
        /// <summary>
        /// 取得長度
        /// </summary>
        /// <param name="time">時間</param>
        /// <param name="sampleRate">取樣頻率</param>
        /// <param name="algorithm">演算法</param>
        /// <param name="realtimeErase">是否即時抹除</param>
        /// <param name="storage">記憶體類型</param>
        /// <param name="talkBack">是否使用TalkBack</param>
        /// <returns></returns>
        public static int GetSize(int time, int sampleRate, RecordAlgorithm algorithm, bool realtimeErase, StorageType storage, bool talkBack)
        {
            // Subband uses a fixed block that ignores time and rate: 1024 bytes on Flash, 65536
            // elsewhere.
            if (algorithm == RecordAlgorithm.Subband)
                return storage == StorageType.Flash ? 1024 : 65536;

            int Aliment = Aligment(storage, realtimeErase);
            double size = 0;
            if (algorithm == RecordAlgorithm.PCM)
            {
                // The integer arithmetic runs first, then the 1.01 factor and 32 bytes are
                // applied. PCM with time 10 at 16000: 160000 / 8 = 20000, * 1.01 = 20200, + 32 =
                // 20232, rounded up to 40 blocks of 512 = 20480 on Flash.
                size = time * sampleRate / 8 * 1.01 + 32;
            }
            else if (algorithm == RecordAlgorithm.ADPCM5)
            {
                // ADPCM5 with time 10 at 16000: 160000 / 32 = 5000, * 21 = 105000, + 32 = 105032,
                // plus 4096 with talk-back = 109128, which rounds up to 214 * 512 = 109568 on
                // Flash.
                size = time * sampleRate / 32 * 21 + 32;
                size += talkBack ? 4096 : 0;
            }
            // The size is rounded up to a whole number of alignment blocks.
            return (int)(Math.Ceiling(size / Aliment)) * Aliment;
        }
        /// <summary>
        /// Inverts GetSize and truncates to a whole number; Subband and any other algorithm give 0.
        /// </summary>
        public static int GetMaxTime(int size, int sampleRate, RecordAlgorithm algorithm, bool talkBack)
        {
            double t = 0;
            if (algorithm == RecordAlgorithm.PCM)
            {
                // 20480 bytes at 16000: (20480 - 32) * 8 = 163584, / 16160 = 10.12, truncated to
                // 10.
                t = (size - 32) * 8 / (sampleRate * 1.01);
            }
            else if (algorithm == RecordAlgorithm.ADPCM5)
            {
                // 109568 bytes with talk-back: minus 4096 = 105472, minus 32 = 105440, / 500 =
                // 210, / 21 = 10; these divisions are integer divisions.
                size -= talkBack ? 4096 : 0;
                t = (size - 32) / (sampleRate / 32) / 21;
            }
            return (int)t;
        }
    }
}
