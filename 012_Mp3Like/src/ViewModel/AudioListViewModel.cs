/*
 * View model for the audio list page. It binds to the data service's own audio collection, exposes
 * state flags and commands to the view, and previews one selected file through a Windows Media
 * Player control. The constructor subscribes to the service's ROM size, chip series, optimize and
 * downloading events, then sets up the volume and PP gain controls for the chip family of the
 * current OTP id; every volume or gain change is pushed back through DataService. Playback runs on
 * a temporary copy of the file, which is deleted when playback stops or the selection changes.
 * Commands take the view's controls (DataGrid, AudioViewControl) as parameters rather than bound
 * data.
 */
using AxWMPLib;
using Mp3Like.Data.DialogInfo;
using Mp3Like.Model.Audio;
using Mp3Like.Service;
using Mp3Like.Utils;
using Mp3Like.View;
using Quaneno.Mp3Like.Core.Enums;
using Quaneno.Mp3Like.Core.Utils;
using Quaneno.QCode.Utils;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using DataGrid = System.Windows.Controls.DataGrid;

namespace Mp3Like.ViewModel
{
    /// <summary>
    /// Every setter raises change notification even when the value is unchanged. Derived flags such
    /// as IsOptimizeBtnEnable and IsDownloadEnable have no field and are re-raised by the setters
    /// they depend on.
    /// </summary>
    public class AudioListViewModel : ViewModelBase
    {
        //UI binding
        #region UI Binding Data

        private double _romSizeValue;
        /// <summary>
        /// Set by InitializeIcSeries only after VolumeSetting has filled the volume and gain
        /// properties for the same family.
        /// </summary>
        public NyChipFamily NyChipFamily 
        {
            get
            {
                return _chipFamily;
            }
            set
            {
                _chipFamily = value;
                RaisePropertyChanged(nameof(NyChipFamily));
            }
        }

        public ObservableCollection<AudioFileModel> Audios
        {
            get
            {
                return _audios;
            }
            set
            {
                _audios = value;
                RaisePropertyChanged(nameof(Audios));
            }
        }

        public bool IsPlaying
        {
            get
            {
                return _isPlaying;
            }
            set
            {
                _isPlaying = value;
                RaisePropertyChanged(nameof(IsPlaying));
            }
        }

        public bool IsPlayAudioEnable
        {
            get
            {
                return _isPlayAudioEnable;
            }
            set
            {
                _isPlayAudioEnable = value;
                RaisePropertyChanged(nameof(IsPlayAudioEnable));
            }
        }
 
        public bool IsStopAudioEnable
        {
            get
            {
                return _isStopAudioEnable;
            }
            set
            {
                _isStopAudioEnable = value;
                RaisePropertyChanged(nameof(IsStopAudioEnable));
            }
        }

        /// <summary>
        /// IsOptimizeBtnEnable reads this value, so its notification is raised here as well.
        /// </summary>
        public double RomSizeValue
        {
            get
            {
                return _romSizeValue;
            }
            set
            {
                _romSizeValue = value;
                RaisePropertyChanged("RomSizeValue");
                RaisePropertyChanged(nameof(IsOptimizeBtnEnable));
            }
        }

        /// <summary>
        /// Injected through the constructor. It owns the audio list, the temp-file Garbage list and
        /// the events this class listens to.
        /// </summary>
        private DataService DataService { get; }
        private DialogService DialogService { get; } = new DialogService();

        /// <summary>
        /// Captured from the view in AudioUserControlLoaded and stays null until that command has
        /// run. UpdateMediaPlayerStatus and the play-state handler read it.
        /// </summary>
        private AxWindowsMediaPlayer AxWindowsMediaPlayer { get; set; }

        /// <summary>
        /// The last OTP id seen. DataService_ChangeIcSeries compares its chip family with the new
        /// id's family, and MainVolumeValueChangedEvent reads it to choose the label style.
        /// </summary>
        private NyOtpId NyOtpId { get; set; }

        /// <summary>
        /// Holds the list object returned by the grid's SelectedItems, assigned in
        /// SelectChangeEvent, so clearing it through this property clears that same list.
        /// </summary>
        public IList SelectedItems 
        {
            get
            {
                return _selectedItems;
            }
            set
            {
                _selectedItems = value;
                RaisePropertyChanged(nameof(SelectedItems));
            }
        }

        /// <summary>
        /// The quality most recently applied to the selected rows by the partial commands. It
        /// starts at High.
        /// </summary>
        public QualityTypes QualityPartialType
        {
            get
            {
                return _qualityPartialType;
            }
            set
            {
                _qualityPartialType = value;
                RaisePropertyChanged(nameof(QualityPartialType));
            }
        }

        /// <summary>
        /// The quality most recently applied to every row by the "all" commands. It starts at High.
        /// </summary>
        public QualityTypes QualityAllType
        {
            get
            {
                return _qualityAllType;
            }
            set
            {
                _qualityAllType = value;
                RaisePropertyChanged(nameof(QualityAllType));
            }
        }

        /// <summary>
        /// Caption shown before the volume slider. It is "Main Volume:" or "Volume:  Digital",
        /// depending on the chip family.
        /// </summary>
        public string MainString
        {
            get
            {
                return _mainString;
            }
            set
            {
                _mainString = value;
                RaisePropertyChanged(nameof(MainString));
            }
        }
        /// <summary>
        /// The slider range and value are set together by SetMainVolume. Example: 1 to 2 for Ny4A,
        /// and 1 to 8 for the other families with volume.
        /// </summary>
        public int MainVolumeMax
        {
            get
            {
                return _mainVolumeMax;
            }
            set
            {
                _mainVolumeMax = value;
                RaisePropertyChanged(nameof(MainVolumeMax));
            }
        }

        public int MainVolumeMin
        {
            get
            {
                return _mainVolumeMin;
            }
            set
            {
                _mainVolumeMin = value;
                RaisePropertyChanged(nameof(MainVolumeMin));
            }
        }

        public int MainVolumeValue
        {
            get
            {
                return _mainVolumeValue;
            }
            set
            {
                _mainVolumeValue = value;
                RaisePropertyChanged(nameof(MainVolumeValue));
            }
        }

        public bool IsMainVolumeEnable
        {
            get
            {
                return _isMainVolumeEnable;
            }
            set
            {
                _isMainVolumeEnable = value;
                RaisePropertyChanged(nameof(IsMainVolumeEnable));
            }
        }

        public bool IsVolumnSettingEnable
        {
            get
            {
                return _isVolumnSettingEnable;
            }
            set
            {
                _isVolumnSettingEnable = value;
                RaisePropertyChanged(nameof(IsVolumnSettingEnable));
            }
        }

        /// <summary>
        /// Text shown next to the slider: "Low" or "High" for Ny4A, otherwise the integer level.
        /// </summary>
        public string MainVolumeValueString
        {
            get
            {
                return _mainVolumeValueString;
            }
            set
            {
                _mainVolumeValueString = value;
                RaisePropertyChanged(nameof(MainVolumeValueString));
            }
        }

        public bool IsPpGainEnable
        {
            get
            {
                return _isPpGainEnable;
            }

            set
            {
                _isPpGainEnable = value;
                RaisePropertyChanged(nameof(IsPpGainEnable));
            }
        }

        /// <summary>
        /// Choices for the PP gain drop-down. VolumeSetting replaces the list for Ny7A (4..1) and
        /// Nx1A (16..1).
        /// </summary>
        public List<int> PpGainList
        {
            get
            {
                return _ppGainList;
            }
            set
            {
                _ppGainList = value;
                RaisePropertyChanged(nameof(PpGainList));
            }
        }

        public int PpGainValue
        {
            get
            {
                return _ppGainValue;
            }
            set
            {
                _ppGainValue = value;
                RaisePropertyChanged(nameof(PpGainValue));
            }
        }

        /// <summary>
        /// True only when no optimization is running, the list is not empty, and the ROM size value
        /// lies strictly between 0 and 1. Example: 0.5 enables the button, while 0 or 1.0 disables
        /// it. The notification is raised by the RomSizeValue and IsOptimize setters and by
        /// Audios_CollectionChanged.
        /// </summary>
        public bool IsOptimizeBtnEnable
        {
            get
            {
                return !IsOptimize && Audios.Count > 0 && RomSizeValue < 1 && RomSizeValue > 0;
            }
        }

        public bool IsOptimize
        {
            get
            {
                return _isOptimize;
            }
            set
            {
                _isOptimize = value;
                RaisePropertyChanged("IsOptimize");
                RaisePropertyChanged(nameof(IsOptimizeBtnEnable));
            }
        }

        /// <summary>
        /// While true, KeyDeleteClick, DropEvent and ContextMenuOpeningEvent ignore the user's
        /// action.
        /// </summary>
        public bool IsDownloading
        {
            get
            {
                return _isDownloading;
            }
            set
            {
                _isDownloading = value;
                RaisePropertyChanged("IsDownloading");
                RaisePropertyChanged(nameof(IsDownloadEnable));
            }
        }

        /// <summary>
        /// The inverse of IsDownloading. It is re-raised whenever IsDownloading is set.
        /// </summary>
        public bool IsDownloadEnable
        {
            get
            {
                return !IsDownloading;
            }
        }

        #endregion

        // Command
        #region UI Binding Command

        public ICommand SelectionItemsChangedCommand
        {
            get
            {
                // Each command getter creates its RelayCommand on first access and returns that
                // cached instance afterwards, so the view binds to the same object every time.
                if (_selectionChangedCommand == null)
                {
                    _selectionChangedCommand = new RelayCommand<SelectionChangedEventArgs>(SelectChangeEvent);
                }

                return _selectionChangedCommand;
            }
        }

        public ICommand OptimizeBtnCommand
        {
            get
            {
                if (_optimizeBtnCommand == null)
                {
                    _optimizeBtnCommand = new RelayCommand<DataGrid>(OptimizeBtnClick);
                }

                return _optimizeBtnCommand;
            }
        }

        public ICommand UpBtnCommand
        {
            get
            {
                if (_upBtnCommand == null)
                {
                    // Up and Down carry a can-execute check, so WPF disables the buttons whenever
                    // the selection makes the move impossible.
                    _upBtnCommand = new RelayCommand<DataGrid>(UpBtnClick, CanUseUpBtn);
                }

                return _upBtnCommand;
            }
        }

        public ICommand DownBtnCommand
        {
            get
            {
                if (_downBtnCommand == null)
                {
                    _downBtnCommand = new RelayCommand<DataGrid>(DownBtnClick, CanUseDownBtn);
                }

                return _downBtnCommand;
            }
        }

        public ICommand RemoveFileCommand
        {
            get
            {
                if (_removeFileCommand == null)
                {
                    // Enabled only while the grid of the AudioViewControl parameter has at least
                    // one selected row.
                    _removeFileCommand = new RelayCommand<UserControl>(RemoveFileClick, CanRemoveFile);
                }

                return _removeFileCommand;
            }
        }

        public ICommand AddFileCommand
        {
            get
            {
                if (_addFileCommand == null)
                {
                    _addFileCommand = new RelayCommand<UserControl>(AddFileClick);
                }

                return _addFileCommand;
            }
        }

        public ICommand RemoveAllFileCommand
        {
            get
            {
                if (_removeAllFileCommand == null)
                {
                    _removeAllFileCommand = new RelayCommand<UserControl>(RemoveAllFileCommandClick, CanRemoveAllFile);
                }

                return _removeAllFileCommand;
            }
        }

        public ICommand PlayBtnCommand
        {
            get
            {
                if (_playBtnCommand == null)
                {
                    _playBtnCommand = new RelayCommand<UserControl>(PlayBtnClick);
                }

                return _playBtnCommand;
            }
        }

        public ICommand StopBtnCommand
        {
            get
            {
                if (_stopBtnCommand == null)
                {
                    _stopBtnCommand = new RelayCommand<UserControl>(StopBtnClick);
                }

                return _stopBtnCommand;
            }
        }
        public ICommand AudioListControlLoaded
        {
            get
            {
                if (_audioListControlLoaded == null)
                {
                    // Must run before playback and selection handling, because it is what stores
                    // the media player reference and hooks its play-state event.
                    _audioListControlLoaded = new RelayCommand<RoutedEventArgs>(AudioUserControlLoaded);
                }

                return _audioListControlLoaded;
            }
        }

        public ICommand DropCommand
        {
            get
            {
                if (_dropCommand == null)
                {
                    _dropCommand = new RelayCommand<DragEventArgs>(DropEvent);
                }

                return _dropCommand;
            }
        }

        public ICommand QualityAllHighCommand
        {
            get
            {
                if (_qualityAllHighCommand == null)
                {
                    _qualityAllHighCommand = new RelayCommand<DataGrid>(QualityAllHighClick);
                }

                return _qualityAllHighCommand;
            }
        }
        public ICommand QualityAllMiddleCommand
        {
            get
            {
                if (_qualityAllMiddleCommand == null)
                {
                    _qualityAllMiddleCommand = new RelayCommand<DataGrid>(QualityAllMiddleClick);
                }

                return _qualityAllMiddleCommand;
            }
        }

        public ICommand QualityAllLowCommand
        {
            get
            {
                if (_qualityAllLowCommand == null)
                {
                    _qualityAllLowCommand = new RelayCommand<DataGrid>(QualityAllLowClick);
                }

                return _qualityAllLowCommand;
            }
        }

        public ICommand QualityPartialHighCommand
        {
            get
            {
                if (_qualityPartialHighCommand == null)
                {
                    _qualityPartialHighCommand = new RelayCommand<DataGrid>(QualityPartialHighClick);
                }

                return _qualityPartialHighCommand;
            }
        }

        public ICommand QualityPartialMiddleCommand
        {
            get
            {
                if (_qualityPartialMiddleCommand == null)
                {
                    _qualityPartialMiddleCommand = new RelayCommand<DataGrid>(QualityPartialMiddleClick);
                }

                return _qualityPartialMiddleCommand;
            }
        }

        public ICommand QualityPartialLowCommand
        {
            get
            {
                if (_qualityPartialLowCommand == null)
                {
                    _qualityPartialLowCommand = new RelayCommand<DataGrid>(QualityPartialLowClick);
                }

                return _qualityPartialLowCommand;
            }
        }

        public ICommand MainVolumeValueChangedCommand
        {
            get
            {
                if (_mainVolumeValueChangedCommand == null)
                {
                    // Receives the slider's old and new double values. Only NewValue is used,
                    // floored to an int.
                    _mainVolumeValueChangedCommand = new RelayCommand<RoutedPropertyChangedEventArgs<double>>(MainVolumeValueChangedEvent);
                }

                return _mainVolumeValueChangedCommand;
            }
        }

        public ICommand MainVolumeScrollCommand
        {
            get
            {
                if (_mainVolumeScrollCommand == null)
                {
                    _mainVolumeScrollCommand = new RelayCommand<System.Windows.Controls.Primitives.ScrollEventArgs>(MainVolumeScrollEvent);
                }

                return _mainVolumeScrollCommand;
            }
        }

        public ICommand AudioControlLostFocusCommand
        {
            get
            {
                if (_audioControlLostFocusCommand == null)
                {
                    _audioControlLostFocusCommand = new RelayCommand<RoutedEventArgs>(AudioControlLostFocusEvent);
                }

                return _audioControlLostFocusCommand;
            }
        }

        public ICommand ContextMenuOpeningCommand
        {
            get
            {
                if (_contextMenuOpeningCommand == null)
                {
                    _contextMenuOpeningCommand = new RelayCommand<ContextMenuEventArgs>(ContextMenuOpeningEvent);
                }

                return _contextMenuOpeningCommand;
            }
        }

        public ICommand KeyDeleteCommand
        {
            get
            {
                if (_keyDeleteCommand == null)
                {
                    // Same removal as the remove button, except that it does nothing while a
                    // download is running.
                    _keyDeleteCommand = new RelayCommand<UserControl>(KeyDeleteClick);
                }
                return _keyDeleteCommand;
            }
        }
        public ICommand SelectPpGainCommand
        {
            get
            {
                if (_selectPpGainCommand == null)
                {
                    // Fed by the PP gain drop-down. The first newly selected item becomes the gain
                    // sent to DataService.
                    _selectPpGainCommand = new RelayCommand<SelectionChangedEventArgs>(SelectPpGainChangedEvent);
                }
                return _selectPpGainCommand;
            }
        }
        #endregion
        //File Control
        #region File Control

        private List<String> PlayFiles { get; set; } = new List<String>();
        #endregion

        /// <summary>
        /// Order matters. Handlers are attached first, then Audios is taken as the service's own
        /// collection (not a copy), and only then does InitializeIcSeries push the initial volume
        /// and gain values to DataService.
        /// </summary>
        public AudioListViewModel(DataService dataService) 
        {
            DataService = dataService;

            DataService.RomSizeChanged += DataService_RomSizeChanged;
            DataService.ChangeIcSeries += DataService_ChangeIcSeries;
            DataService.OptimizeChanged += DataService_OptimizeChanged;
            DataService.DownloadingEvent += DataService_DownloadingEvent;

            Audios = DataService.AudioFiles;
            // IsOptimizeBtnEnable depends on Audios.Count, so every add, remove or move re-raises
            // it.
            Audios.CollectionChanged += Audios_CollectionChanged;

            // Stored before InitializeIcSeries so the first chip series change can compare
            // families against this id.
            NyOtpId = DataService.OtpId;

            InitializeIcSeries(NyOtpId);
        }

        private void DataService_DownloadingEvent(object sender, DeviceType deviceType, bool isDownloading, string methodName)
        {
            // Clearing the stored grid selection means no row stays selected once a download
            // starts or ends.
            SelectedItems?.Clear();
            IsDownloading = isDownloading;
        }

        private void Audios_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(IsOptimizeBtnEnable));
        }

        private void DataService_OptimizeChanged(object sender, bool isOptimize)
        {
            // Only a switch from optimizing to not optimizing flags every audio with
            // IsNeedToRebuilded. A repeated false or a switch to true leaves the flags alone. This
            // check must read IsOptimize before the assignment below overwrites it.
            if (IsOptimize && !isOptimize)
            {
                foreach (var item in Audios)
                {
                    item.IsNeedToRebuilded = true;
                }
            }

            IsOptimize = isOptimize;
        }

        private void DataService_ChangeIcSeries(object sender, NyOtpId id)
        {
            // Volume settings are rebuilt only when the chip family changes. Example: two ids that
            // map to the same family keep the user's current volume and gain. NyOtpId is then
            // updated, so the next comparison uses this id.
            var chipService = new ChipService();

            var oldNyChipFamily = chipService.GetNyChipFamily(NyOtpId);
            var nyChipFamily = chipService.GetNyChipFamily(id);

            if (oldNyChipFamily != nyChipFamily)
            {
                InitializeIcSeries(id);
            }

            NyOtpId = id;
        }

        private void DataService_RomSizeChanged(object sender, double totalRomSize)
        {
            // The setter also refreshes IsOptimizeBtnEnable.
            RomSizeValue = totalRomSize;
        }

        private void SelectPpGainChangedEvent(SelectionChangedEventArgs e)
        {
            try
            {
                // Deselection events carry no added item and are ignored. A value Convert.ToInt32
                // cannot handle throws, and the catch leaves the gain unchanged.
                if (e.AddedItems.Count > 0)
                {
                    var num = Convert.ToInt32(e.AddedItems[0]);
                    DataService.SetPpGainValue(this, num);
                }
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
            }
        }

        private void KeyDeleteClick(UserControl e)
        {
            if (IsDownloading)
            {
                return;
            }

            RemoveFileClick(e);
        }

        private void ContextMenuOpeningEvent(ContextMenuEventArgs e)
        {
            // Marking the event handled keeps the context menu closed for the whole download.
            if (IsDownloading)
            {
                e.Handled = true;
            }
        }

        private void AudioControlLostFocusEvent(RoutedEventArgs e)
        {
            // The newly focused element is read here because the grid's own lost-focus event does
            // not say where focus went.
            var element = Keyboard.FocusedElement;
            if (!(e.Source is DataGrid grid))
            {
                return;
            }

            // A focus target that is not a FrameworkElement, including null, leaves the selection
            // as it is.
            if (!(element is FrameworkElement view))
            {
                return;
            }

            if (view is DataGridCell)
            {
                return;
            }

            if (view is DataGridRow)
            {
                return;
            }

            // The selection is kept when focus moves to a cell, a row, or one of these five
            // buttons, so their commands still see the selected rows. Focus moving anywhere else
            // clears it.
            if (view.Name != "RemoveFileBtn" && view.Name != "UpAudioBtn" && view.Name != "DownAudioBtn" && view.Name != "StopAudioBtn" && view.Name != "PlayAudioBtn")
            {
                grid.SelectedItems.Clear();
            }
        }
        private void OptimizeBtnClick(DataGrid e)
        {
            // DataService does the work, and the running state comes back through
            // DataService_OptimizeChanged.
            DataService.AudiosOptimize();
        }

        private void MainVolumeScrollEvent(System.Windows.Controls.Primitives.ScrollEventArgs e)
        {
        }

        /// <summary>
        /// The slider value is floored to an integer level. Example: 7.9 is stored as 7. Ny4A shows
        /// Low for level 1 and High for any other level.
        /// </summary>
        private void MainVolumeValueChangedEvent(RoutedPropertyChangedEventArgs<double> e)
        {
            var chipService = new ChipService();
            var nyChipFamily = chipService.GetNyChipFamily(NyOtpId);
            var temp = (int)Math.Floor(e.NewValue);
            switch (nyChipFamily)
            {
                case NyChipFamily.Ny4A:
                    MainVolumeValueString = (temp == 1 ? "Low" : "High");
                    break;
                case NyChipFamily.Ny5A:
                case NyChipFamily.IxbeZo:
                case NyChipFamily.Ny6A:
                case NyChipFamily.Ny7A:
                case NyChipFamily.Nx1A:
                default:
                    MainVolumeValueString = string.Format("{0}", temp);
                    break;
            }

            // The floored level is sent with this view model as the sender. Example: with Ny4A, a
            // value of 1.0 shows "Low" and sends 1.
            DataService.SetMainVolumeValue(this, temp);
        }

        private void QualityAllHighClick(DataGrid e)
        {
            // Records the choice first, then gives every AudioFileModel in the grid's ItemsSource
            // that quality. Other item types are skipped. The Middle and Low variants below repeat
            // this pattern.
            QualityAllType = QualityTypes.High;

            foreach (var item in e.ItemsSource)
            {
                if (item is AudioFileModel file)
                {
                    file.QualityType = QualityAllType;
                }
            }
        }

        private void QualityAllMiddleClick(DataGrid e)
        {
            QualityAllType = QualityTypes.Middle;

            foreach (var item in e.ItemsSource)
            {
                if (item is AudioFileModel file)
                {
                    file.QualityType = QualityAllType;
                }
            }
        }

        private void QualityAllLowClick(DataGrid e)
        {
            QualityAllType = QualityTypes.Low;
            foreach (var item in e.ItemsSource)
            {
                if (item is AudioFileModel file)
                {
                    file.QualityType = QualityAllType;
                }
            }
        }

        private void QualityPartialHighClick(DataGrid e)
        {
            // Changes only the grid's selected rows. With nothing selected, no file changes, but
            // QualityPartialType still updates.
            QualityPartialType = QualityTypes.High;
            foreach (var item in e.SelectedItems)
            {
                if (item is AudioFileModel file)
                {
                    file.QualityType = QualityPartialType;
                }
            }
        }

        private void QualityPartialMiddleClick(DataGrid e)
        {
            QualityPartialType = QualityTypes.Middle;
            foreach (var item in e.SelectedItems)
            {
                if (item is AudioFileModel file)
                {
                    file.QualityType = QualityPartialType;
                }
            }
        }

        private void QualityPartialLowClick(DataGrid e)
        {
            QualityPartialType = QualityTypes.Low;
            foreach (var item in e.SelectedItems)
            {
                if (item is AudioFileModel file)
                {
                    file.QualityType = QualityPartialType;
                }
            }
        }

        private void DropEvent(DragEventArgs e)
        {
            try
            {
                // Drops are ignored while downloading, and any exception from reading the drag
                // data or adding files is caught here.
                if (IsDownloading)
                {
                    return;
                }

                // Drag data stored as a List<string> (the file explorer's) or a file manager's
                // list of paths is accepted. Any other format gives null, and the drop is ignored.
                var mStrings = e.Data.GetData(typeof(List<string>)) as List<string>;
                var aStrings = mStrings?.ToArray() ?? e.Data.GetData(DataFormats.FileDrop) as string[];
                if (aStrings == null)
                {
                    return;
                }

                // The dropped paths are handed to DataService unfiltered.
                DataService.AddAudio(aStrings.ToList());
            }

            catch (Exception ex)
            {
                var msg = ex.Message;
            }
        }
        private void AudioUserControlLoaded(RoutedEventArgs e)
        {
            if (!(e.Source is AudioViewControl view))
            {
                return;
            }

            // Unhooks the previous player before replacing it, so an old control no longer drives
            // the play/stop flags.
            if (AxWindowsMediaPlayer != null)
            {
                AxWindowsMediaPlayer.PlayStateChange -= DoAxWindowsMediaPlayerPlayStateChange;
            }

            AxWindowsMediaPlayer = view.AxMediaPlayer;
            // Removing before adding keeps exactly one handler when Loaded fires more than once
            // for the same control.
            AxWindowsMediaPlayer.PlayStateChange -= DoAxWindowsMediaPlayerPlayStateChange;
            AxWindowsMediaPlayer.PlayStateChange += DoAxWindowsMediaPlayerPlayStateChange;
        }

        /// <summary>
        /// Play state when finish, set stop button state
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DoAxWindowsMediaPlayerPlayStateChange(object sender, _WMPOCXEvents_PlayStateChangeEvent e)
        {
            // Checks the stored player's current state rather than the event argument. Every other
            // state is ignored.
            if (AxWindowsMediaPlayer.playState != WMPLib.WMPPlayState.wmppsStopped)
            {
                return;
            }

            SetStopAudioProperty();
        }

        // List box Item Change event
        /// <summary>
        /// Handle Audio list view data grid selection changed event,to fix problem of can't execut remove command during playing
        /// </summary>
        /// <param name="e"></param>
        private void SelectChangeEvent(SelectionChangedEventArgs e)
        {
            if (!(e.Source is DataGrid grid))
            {
                return;
            }

            var index = grid.SelectedIndex;
            if (index != -1)
            {
                DataGridHelp.GetCell(index, 3, grid);
            }

            // Must be assigned before UpdateMediaPlayerStatus, which reads this property.
            SelectedItems = grid.SelectedItems;

            UpdateMediaPlayerStatus();
        }

        /// <summary>
        /// Keeps the play and stop buttons consistent with the selection. With exactly one row
        /// selected, the first selection after none only enables Play. After that, if the player
        /// holds a URL that differs (ignoring case) from the row's file path, playback stops and
        /// the stop state is reset. With zero or several rows selected, playback stops, the URL is
        /// cleared, the temp copies are deleted, and both buttons are disabled.
        /// </summary>
        private void UpdateMediaPlayerStatus()
        {
            var selectedItems = SelectedItems;
            var player = AxWindowsMediaPlayer;

            if (selectedItems != null && selectedItems.Count == 1)
            {
                var removed = selectedItems[0] as AudioFileModel;
                var path = removed?.FilePath;
                if (!IsPlayAudioEnable)
                {
                    IsPlayAudioEnable = true;
                    return;
                }

                if (!string.IsNullOrEmpty(player.URL))
                {
                    if (string.Compare(path, player.URL, StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        player?.Ctlcontrols?.stop();
                        SetStopAudioProperty();
                        IsPlayAudioEnable = true;
                    }
                }
            }
            else
            {
                // Stop is sent only while playing or paused. Clearing the URL below happens in
                // every case where a player exists.
                if (AxWindowsMediaPlayer?.playState == WMPLib.WMPPlayState.wmppsPlaying ||
                    AxWindowsMediaPlayer?.playState == WMPLib.WMPPlayState.wmppsPaused)
                {
                    player?.Ctlcontrols?.stop();
                }

                if (player != null)
                {
                    player.URL = string.Empty;
                    FileUtility.DeleteFiles(PlayFiles);
                }

                SetStopAudioProperty();
                IsPlayAudioEnable = false;
            }
        }

        // Control Button Event
        private bool CanUseUpBtn(DataGrid e)
        {
            // Allowed only when no selected file is already at index 0. Example: selected indexes
            // {2, 5} give true, {0, 3} give false. An item missing from Audios yields -1, which
            // also passes this check.
            var datas = e?.SelectedItems;
            if (datas == null)
            {
                return false;
            }

            if (datas.Count == 0)
            {
                return false;
            }

            var files = Audios;
            var indexs = datas.Cast<object>()
                .Select(item => item as AudioFileModel)
                .Select(d => files.IndexOf(d))
                .ToList();
            var temps = indexs.Select(value => value != 0);

            return temps.All(value => value);
        }
        private void UpBtnClick(DataGrid e)
        {
            if (e == null)
            {
                return;
            }

            // Indexes are sorted ascending so the top-most row moves first. Example: selection {3,
            // 1} becomes {1, 3}, giving moves 1→0 and 3→2. An adjacent block {1, 2} moves 1→0 and
            // then 2→1, keeping its order.
            var indexs = e.SelectedItems.Cast<object>().Select(mfile => mfile as AudioFileModel)
                .Select(audio => Audios.IndexOf(audio)).ToList();
            indexs.Sort();
            MoveUpVoiceData(indexs);
            RaisePropertyChanged(nameof(Audios));
            // Returns keyboard focus to the grid after the button click.
            e?.Focus();
        }
        /// <summary>
        /// Expects ascending indexes that are all at least 1. An index of 0 would ask
        /// ObservableCollection.Move for position -1, which throws ArgumentOutOfRangeException.
        /// </summary>
        public void MoveUpVoiceData(List<int> index)
        {
            foreach (var i in index)
            {
                Audios.Move(i, i - 1);
            }
        }
        private bool CanUseDownBtn(DataGrid e)
        {
            // Allowed only when no selected file is at the last index. Example: with 5 files, a
            // selection containing index 4 gives false.
            var datas = e?.SelectedItems;
            if (datas == null)
            {
                return false;
            }

            if (datas.Count == 0)
            {
                return false;
            }

            var files = Audios;
            var indexs = datas.Cast<object>()
                .Select(item => item as AudioFileModel)
                .Select(d => files.IndexOf(d))
                .ToList();
            var temps = indexs.Select(value => value != files.Count - 1);

            return temps.All(value => value);
        }

        private void DownBtnClick(DataGrid e)
        {
            if (e == null)
            {
                return;
            }

            var indexs = e.SelectedItems.Cast<object>().Select(mfile => mfile as AudioFileModel)
                .Select(audio => Audios.IndexOf(audio)).ToList();
            // Sorted and then reversed so the bottom-most row moves first. Example: with 4 files,
            // selection {1, 2} moves 2→3 and then 1→2, keeping the block's order.
            indexs.Sort();
            indexs.Reverse();
            MoveDownVoiceData(indexs);
            RaisePropertyChanged(nameof(Audios));
            e?.Focus();
        }
        /// <summary>
        /// Expects descending indexes that are all below Count - 1. Otherwise Move targets a
        /// position past the end and throws.
        /// </summary>
        public void MoveDownVoiceData(List<int> index)
        {
            foreach (var i in index)
            {
                Audios.Move(i, i + 1);
            }
        }

        // Audio Page
        private bool _isPlayAudioEnable;
        private bool _isStopAudioEnable;
        private bool _isPlaying;

        /// <summary>
        /// Acts as a toggle for exactly one selected row: paused resumes, playing pauses, and any
        /// other state loads a fresh temp copy of the file. IsStopAudioEnable becomes true in every
        /// branch, including when the copy fails.
        /// </summary>
        private void PlayBtnClick(UserControl e)
        {
            var userControl = e as AudioViewControl;
            if (userControl == null)
            {
                return;
            }

            var listView = userControl.AudioListGrid;
            var mediaPlayer = userControl.AxMediaPlayer;

            if (listView.SelectedItems.Count != 1)
            {
                return;
            }

            var removed = listView.SelectedItems[0] as AudioFileModel;
            var filePath = removed?.FilePath;

            switch (mediaPlayer.playState)
            {
                case WMPLib.WMPPlayState.wmppsPaused:
                    mediaPlayer.Ctlcontrols.play();
                    IsPlaying = true;
                    break;

                case WMPLib.WMPPlayState.wmppsPlaying:
                    mediaPlayer.Ctlcontrols.pause();
                    IsPlaying = false;
                    break;

                default:

                    try
                    {
                        // Previous copies are deleted before a new one is made.
                        FileUtility.DeleteFiles(PlayFiles);
                        var extension = Path.GetExtension(filePath);
                        // GetTempFileName creates an empty file. ChangeExtension gives a sibling
                        // path with the audio's extension, for example tmp1A2B.tmp becomes
                        // tmp1A2B.mp3. The copy overwrites that path, and the empty .tmp is then
                        // deleted.
                        var file = Path.GetTempFileName();
                        var outFile = Path.ChangeExtension(file ?? "", extension);
                        System.IO.File.Copy(filePath, outFile, true);

                        FileUtility.DeleteFile(file);

                        // Both paths are also handed to DataService.Garbage, in addition to
                        // PlayFiles.
                        DataService.Garbage.Add(outFile);
                        DataService.Garbage.Add(file);

                        PlayFiles.Add(outFile);

                        Thread.Sleep(5);

                        mediaPlayer.URL = outFile;

                        IsPlaying = true;
                    }

                    catch (Exception ex)
                    {
                        var msg = ex.Message;
                    }

                    break;
            }

            IsStopAudioEnable = true;
        }

        private void StopBtnClick(UserControl e)
        {
            var userControl = e as AudioViewControl;
            if (userControl == null)
            {
                return;
            }

            var mediaPlayer = userControl.AxMediaPlayer;
            StopMediaPlayer(mediaPlayer);
        }

        /// <summary>
        /// Accepts a null player, as AddFileClick can pass: the copies are still deleted and the
        /// flags reset. The stop is issued before the temp copies are deleted.
        /// </summary>
        public void StopMediaPlayer(AxWindowsMediaPlayer axWindowsMediaPlayer)
        {
            if (axWindowsMediaPlayer != null)
            {
                axWindowsMediaPlayer.Ctlcontrols?.stop();
            }

            FileUtility.DeleteFiles(PlayFiles);
            PlayFiles.Clear();

            if (axWindowsMediaPlayer != null)
            {
                axWindowsMediaPlayer.URL = string.Empty;
            }

            SetStopAudioProperty();
        }
        /// <summary>
        /// Resets only the flags; the player itself is left untouched. It is called from the
        /// play-state handler, selection handling and StopMediaPlayer.
        /// </summary>
        public void SetStopAudioProperty()
        {
            IsPlaying = false;
            IsStopAudioEnable = false;
        }

        /// <summary>
        /// Resolves the family from the given id rather than the NyOtpId field. It applies the
        /// volume settings first and publishes NyChipFamily afterwards.
        /// </summary>
        private void InitializeIcSeries(NyOtpId icSeries)
        {
            var chipService = new ChipService();
            var chipFamily = chipService.GetNyChipFamily(icSeries);

            VolumeSetting(chipFamily);

            NyChipFamily = chipFamily;
        }

        private bool _isPpGainEnable;

        //VolumeSetting
        private void VolumeSetting(NyChipFamily chipFamily)
        {
            // Four switches run in sequence: panel enable, the main-volume and PP-gain flags, the
            // slider range and label, and finally the PP gain list. A family a switch does not
            // list keeps whatever that switch last set. Example: Nx1EF gets the panel and main
            // volume, a 1–8 "Volume:  Digital" slider, and PP gain disabled, while PpGainList
            // stays as it was.
            switch (chipFamily)
            {
                // Ny2A and Ny3B disable the volume panel but leave the main-volume and PP-gain flags
                // untouched.
                case NyChipFamily.Ny2A:
                case NyChipFamily.Ny3B:
                    IsVolumnSettingEnable = false;
                    break;

                case NyChipFamily.Ny4A:
                case NyChipFamily.Ny5A:
                case NyChipFamily.IxbeZo:
                case NyChipFamily.Ny6A:
                case NyChipFamily.Ny7A:
                case NyChipFamily.Nx1A:
                case NyChipFamily.Nx1EF:
                    IsVolumnSettingEnable = true;
                    break;
            }

            // Only Ny7A and Nx1A enable the PP gain selector.
            switch (chipFamily)
            {
                case NyChipFamily.Ny4A:
                case NyChipFamily.Ny5A:
                case NyChipFamily.IxbeZo:
                case NyChipFamily.Ny6A:
                case NyChipFamily.Nx1EF:
                    IsMainVolumeEnable = true;
                    IsPpGainEnable = false;
                    break;

                case NyChipFamily.Ny7A:
                case NyChipFamily.Nx1A:
                    IsMainVolumeEnable = true;
                    IsPpGainEnable = true;
                    break;
            }

            switch (chipFamily)
            {
                case NyChipFamily.Ny4A:
                    {
                        // Ny4A has only two levels, 1 = Low and 2 = High, and starts at High.
                        var temp = 2;
                        var str = temp == 1 ? "Low" : "High";
                        SetMainVolume("Main Volume:", temp, str, 2, 1);
                    }

                    break;

                case NyChipFamily.Ny5A:
                case NyChipFamily.IxbeZo:
                case NyChipFamily.Ny6A:
                    {
                        // These families share a 1 to 8 range, starting at the top level of 8.
                        var temp = 8;
                        var str = $"{temp}";
                        SetMainVolume("Main Volume:", temp, str, 8, 1);
                    }

                    break;

                case NyChipFamily.Ny7A:
                case NyChipFamily.Nx1A:
                case NyChipFamily.Nx1EF:
                    {
                        var temp = 8;
                        var str = $"{temp}";
                        SetMainVolume("Volume:  Digital", temp, str, 8, 1);
                    }

                    break;
            }

            switch (chipFamily)
            {
                case NyChipFamily.Ny7A:
                    // The lists run from high to low to match the order shown in the drop-down.
                    // Ny7A starts at 3 out of 4, Nx1A at 9 out of 16.
                    PpGainList = new List<int> { 4, 3, 2, 1 };
                    SetPpGain(3);
                    break;

                case NyChipFamily.Nx1A:
                    PpGainList = new List<int> { 16, 15, 14, 13, 12, 11, 10, 9, 8, 7, 6, 5, 4, 3, 2, 1 };
                    SetPpGain(9);
                    break;
            }
        }

        /// <summary>
        /// Max and Min are assigned before Value, so a slider bound to them already has the new
        /// range when the value arrives. Example: switching from Ny4A (1–2) to Ny5A gives range
        /// 1–8, then value 8. The value is then sent to DataService.
        /// </summary>
        private void SetMainVolume(string mainString, int value, string valueString, int max, int min)
        {
            MainString = mainString;
            MainVolumeMax = max;
            MainVolumeMin = min;
            MainVolumeValue = value;
            MainVolumeValueString = valueString;

            DataService.SetMainVolumeValue(this, MainVolumeValue);
        }

        private void SetPpGain(int value)
        {
            // Updates the drop-down selection and sends the same number to DataService.
            PpGainValue = value;
            DataService.SetPpGainValue(this, value);
        }

        private bool CanRemoveFile(UserControl e)
        {
            var view = e as AudioViewControl;
            var grid = view?.AudioListGrid;
            // A null control, grid or selection makes the lifted comparison false, so the command
            // is disabled.
            return grid?.SelectedItems?.Count >= 1;
        }

        #region notifyEvent

        private void RemoveFileClick(UserControl e)
        {
            var view = e as AudioViewControl;
            var grid = view?.AudioListGrid;
            if (grid == null)
            {
                return;
            }

            // SelectedItems is the grid's own list. The rows are copied into an array before the
            // list is cleared, and only the copy is passed to DataService.
            var items = grid.SelectedItems;
            var files = new AudioFileModel[items.Count];
            items.CopyTo(files, 0);

            items.Clear();

            DataService.RemoveAudios(files.ToList());

            RaisePropertyChanged("Audios");
        }

        private bool CanRemoveAllFile(UserControl e)
        {
            // The parameter is not used; only the list length decides.
            return Audios.Count > 0;
        }

        private void RemoveAllFileCommandClick(UserControl e)
        {
            // A separate list is passed because Audios is DataService's own collection, which the
            // removal changes.
            var temp = new List<AudioFileModel>();
            temp.AddRange(Audios);

            DataService.RemoveAudios(temp);
        }

        private void AddFileClick(UserControl e)
        {
            var axMediaPlayer = (e as AudioViewControl)?.AxMediaPlayer;

            // Any preview is stopped and its temp copies deleted before the dialog opens.
            StopMediaPlayer(axMediaPlayer);

            string allTypes = $"{SUPPORT_MP3};{SUPPORT_WAV}";
            string mp3Types = $"{SUPPORT_MP3}";
            string wavTypes = $"{SUPPORT_WAV}";

            // The filter expands to "Audio Files (*.mp3;*.wav)|*.mp3;*.wav|MP3 Files
            // (*.mp3)|*.mp3|WAV Files (*.wav)|*.wav", with the combined type listed first.
            var info = new OpenFileInfo
            {
                Title = "Add Audio Files",
                Filter = $"Audio Files ({allTypes})|{allTypes}|" + $"MP3 Files ({mp3Types})|{mp3Types}|" + $"WAV Files ({wavTypes})|{wavTypes}",
                RestoreDirectory = true,
                Multiselect = true
            };

            // A cancelled dialog returns false and nothing is added.
            if (!DialogService.OpenFileDialog(this, info, out var strs))
            {
                return;
            }

            DataService.AddAudio(strs);
        }
        #endregion


        #region FIELDS

        private const string SUPPORT_MP3 = "*.mp3";
        private const string SUPPORT_WAV = "*.wav";

        private int _mainVolumeMax;
        private int _mainVolumeMin;
        private int _mainVolumeValue;
        private bool _isMainVolumeEnable;
        private string _mainVolumeValueString;

        private bool _isVolumnSettingEnable;

        private ObservableCollection<AudioFileModel> _audios;
        private IList _selectedItems;
        private NyChipFamily _chipFamily;
        private QualityTypes _qualityPartialType = QualityTypes.High;
        private QualityTypes _qualityAllType = QualityTypes.High;
        /// <summary>
        /// Initial drop-down list, identical to the Nx1A list, used until VolumeSetting replaces
        /// it.
        /// </summary>
        private List<int> _ppGainList = new List<int> { 16, 15, 14, 13, 12, 11, 10, 9, 8, 7, 6, 5, 4, 3, 2, 1 };
        private string _mainString;
        #endregion

        #region PROPERTIES / INDEXERS

        private int _ppGainValue;
        private bool _isOptimize;
        private bool _isDownloading;

        #endregion
        /// <summary>
        /// Backing fields for the lazily created commands. Each stays null until its property is
        /// first read.
        /// </summary>
        private RelayCommand<SelectionChangedEventArgs> _selectionChangedCommand;
        private RelayCommand<DataGrid> _optimizeBtnCommand;
        private RelayCommand<DataGrid> _upBtnCommand;
        private RelayCommand<DataGrid> _downBtnCommand;
        private RelayCommand<UserControl> _removeFileCommand;
        private RelayCommand<UserControl> _addFileCommand;
        private RelayCommand<UserControl> _removeAllFileCommand;
        private RelayCommand<UserControl> _playBtnCommand;
        private RelayCommand<UserControl> _stopBtnCommand;
        private RelayCommand<RoutedEventArgs> _audioListControlLoaded;
        private RelayCommand<DragEventArgs> _dropCommand;
        private RelayCommand<DataGrid> _qualityAllHighCommand;
        private RelayCommand<DataGrid> _qualityAllMiddleCommand;
        private RelayCommand<DataGrid> _qualityAllLowCommand;
        private RelayCommand<DataGrid> _qualityPartialHighCommand;
        private RelayCommand<DataGrid> _qualityPartialMiddleCommand;
        private RelayCommand<DataGrid> _qualityPartialLowCommand;

        private RelayCommand<RoutedPropertyChangedEventArgs<double>> _mainVolumeValueChangedCommand;

        private RelayCommand<System.Windows.Controls.Primitives.ScrollEventArgs> _mainVolumeScrollCommand;
        private RelayCommand<RoutedEventArgs> _audioControlLostFocusCommand;
        private RelayCommand<ContextMenuEventArgs> _contextMenuOpeningCommand;
        private RelayCommand<UserControl> _keyDeleteCommand;
        private RelayCommand<SelectionChangedEventArgs> _selectPpGainCommand;
    }
}
