/*
 * Backs the main window of a WPF tool through MVVM Light by exposing bindable state and
 * RelayCommands, while a DataService and a UsbDeviceService do the real work of building, try-me,
 * downloading and device handling. The constructor subscribes to both services' events, fills the
 * IC body and SPI flash lists, and applies the current chip family's NxProgrammer and SPI flash
 * rules. After that, the service events copy connection flags, progress and download state into
 * properties. Their setters re-raise the derived button-enable properties, so the view re-reads
 * them. Commands open dialogs through DialogService, write the results back into the shared
 * ToolConfig or DataService, and save. Closing the window runs DataService.CloseMethod and then
 * Cleanup, which unsubscribes the device events and disposes the device service.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Mp3Like.Data.DialogInfo;
using Mp3Like.Model;
using Mp3Like.Model.Audio;
using Mp3Like.Service;
using Mp3Like.View;
using Quaneno.Mp3Like.Core.Data;
using Quaneno.Mp3Like.Core.Dictionary;
using Quaneno.Mp3Like.Core.Enums;
using Quaneno.Mp3Like.Core.Project;
using Quaneno.Mp3Like.Core.Project.ProjectOtpion;
using Quaneno.Mp3Like.Core.Utils;
using Quaneno.QSpeech.Domain;
using Quaneno.QTone.Domain;
using Quaneno.USBClassLibrary;
using Quaneno.SpiEncoder.Domain;
using Quaneno.Util;
using Quaneno.Security;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;
using DeviceType = Quaneno.Mp3Like.Core.Enums.DeviceType;

namespace Mp3Like.ViewModel
{
    /// <summary>
    /// This class contains properties that the main View can data bind to.
    /// <para>
    /// Use the <strong>mvvminpc</strong> snippet to add bindable properties to this ViewModel.
    /// </para>
    /// <para>
    /// You can also use Blend to data bind with the tool's support.
    /// </para>
    /// <para>
    /// See http://www.galasoft.ch/mvvm
    /// </para>
    /// </summary>
    public class MainViewModel : ViewModelBase
    {
        /// <summary>
        /// Each command field is filled lazily by its ICommand getter with the ?? pattern, so one
        /// command object is built per view model on first read and the same instance is returned
        /// afterwards.
        /// </summary>
        private RelayCommand _importCommand;
        private RelayCommand _exportCommand;
        private RelayCommand _settingsCommand;
        private RelayCommand _historyCommand;
        private RelayCommand _aboutCommand;
        private RelayCommand _exitCommand;
        private RelayCommand _engineerModeCommand;
        private RelayCommand _engineerModeHideCommand;
        private RelayCommand _fastEngineerModeCommand;

        private RelayCommand _refreshCommand;
        private RelayCommand<SelectionChangedEventArgs> _selectIcbodyCommand;
        private RelayCommand<SelectionChangedEventArgs> _selectSpiFlashCommand;
        private RelayCommand _configDownloadCommand;
        private RelayCommand _tryMeCommand;
        private RelayCommand _cancelCommand;
        private RelayCommand _downloadOtpCommand;

        private RelayCommand<EventArgs> _closedCommand;
        private RelayCommand<MouseWheelEventArgs> _icBodyComboBoxMouseWheelCommand;

        /// <summary>
        /// Initial window caption. SetToolName in the constructor replaces it and _toolTitle with
        /// the configured tool name, using the same suffix for Title.
        /// </summary>
        private string _title = "MP3-Like 3.40";
        private string _toolTitle = "MP3-Like";
        private string _toolConfigTitle = string.Empty;

        /// <summary>
        /// Flat list for the IC body combo box, built by GetTotaleIcBody. Family header rows are
        /// interleaved with the display strings of that family's ids.
        /// </summary>
        private List<string> _icBodyList = new List<string>();
        private string _selectIcBody = string.Empty;

        private List<SpiFlashModel> _spiFlashList = new List<SpiFlashModel>();
        /// <summary>
        /// Stays null when no SpiFlashList entry matches DataService.SpiFlashSize in the
        /// constructor. SelectSpiFlashChangedEvent checks for that null before using it.
        /// </summary>
        private SpiFlashModel _selectSpiFlashSize;
        private string _spiFlashSizeString = string.Empty;
        private bool _isSpiFlashListEnable = true;

        private double _progressBarValue;
        private bool _isCancelBtnEnable = false;

        /// <summary>
        /// True only when the current chip family is Nx1A or Nx1EF. An NxProgrammer connection
        /// counts for the try-me and download buttons and for GetTryMeDevice only while this is
        /// true.
        /// </summary>
        private bool _isNxProgrammerEnable;
        /// <summary>
        /// The connection flags are written only by the UsbDeviceService handlers below.
        /// IsDriverConnected is the OR of all seven.
        /// </summary>
        private bool _isRomterConnected;
        private bool _isQFdbConnected;
        private bool _isFdbConnected;
        private bool _isOtpWriterConnected;
        private bool _isOtpWriterCConnected;
        private bool _isSmartWriterAConnected;
        private bool _isNxProgrammerConnected;

        /// <summary>
        /// Set by TryMeFinishEvent: true after a successful try-me and false after a failed one. It
        /// unlocks IsDownloadBtnEnable, and TryMeClick uses it to skip the build step.
        /// </summary>
        private bool _hasTryMeDownload;
        /// <summary>
        /// Mirrors DataService's DownloadingEvent. While it is true, both action buttons report
        /// disabled and CanImport and CanExport return false.
        /// </summary>
        private bool _isDownloading;

        /// <summary>
        /// Decides which try-me device is used when more than one kind is connected. The
        /// configure-download dialog sets it, and SelectIcBodyChangeEvent resets an NxProgrammer
        /// choice to Fdb when the new family cannot use that device.
        /// </summary>
        private ConfigDownloadType ConfigDownloadType { get; set; } = ConfigDownloadType.Fdb;
        /// <summary>
        /// Last download action picked for Nx1A or Nx1EF. The action dialog is opened with it as
        /// the default next time.
        /// </summary>
        private DownloadActionType Nx1DownloadActionType { get; set; } = DownloadActionType.All;
        /// <summary>
        /// Backing value for IsEngineerMode. It starts true for any account other than EndUser and
        /// is changed by FastEngineerModeMethod and ChangeAccount.
        /// </summary>
        private bool _isEngineerMode;

        /// <summary>
        /// Initializes a new instance of the MainViewModel class.
        /// </summary>
        public MainViewModel(DataService dataService, UsbDeviceService deviceService)
        {
            // The services are stored and their events attached first. Every later step reads
            // DataService, and the handlers are then in place for any events the services raise
            // during the remaining setup calls.
            DialogService = new DialogService();
            DataService = dataService;
            InitializeDataServiceEvent(DataService);

            DeviceService = deviceService;
            InitializeDeviceServiceEvent(DeviceService);

            // The list is filled before SelectIcBody, which is the display string of the current
            // OtpId, so the combo box can find that string among the list entries.
            IcBodyList = GetTotaleIcBody();

            SpiFlashService spiflashService = new SpiFlashService();
            SpiFlashList = spiflashService.GetSpiFlashSizeModelList();

            SelectIcBody = EnumUtils.GetString(DataService.OtpId);
            // FirstOrDefault gives null when no list entry has the stored size, and
            // SelectSpiFlashSize is then null.
            SpiFlashModel selectreturn = SpiFlashList.FirstOrDefault(flash => flash.Size == DataService.SpiFlashSize);
            SelectSpiFlashSize = selectreturn;

            // This family is computed once for the NxProgrammer flag. CheckSpiFlash derives it
            // again from the same OtpId.
            NyChipFamily family = new ChipService().GetNyChipFamily(DataService.OtpId);
            // Only Nx1A and Nx1EF use the NxProgrammer. The same rule decides SPI flash support
            // in CheckSpiFlash.
            bool isNxProgrammerEnable = family == NyChipFamily.Nx1A || family == NyChipFamily.Nx1EF;

            // Must follow the SelectSpiFlashSize assignment. For a chip with a selectable size,
            // CheckSpiFlash compares DataService.SpiFlashSize with SelectSpiFlashSize.Size and
            // pushes the selected size back into DataService.
            CheckSpiFlash(DataService.OtpId, DataService);

            // Assigned after CheckSpiFlash, so the setter's notifications for both buttons and
            // IsDriverConnected fire with the SPI state already applied.
            IsNxProgrammerEnable = isNxProgrammerEnable;

            // The device service gets the tool name first, and then InitializeDeviceEvent and
            // UpdateStatus are called in that order. The handlers attached above turn any
            // connection events raised from here on into the Is...Connected properties.
            DeviceService.ToolTitle = DataService.ToolConfig.ToolName;
            DeviceService.InitializeDeviceEvent();
            DeviceService.UpdateStatus();

            // Replaces the hard-coded caption with the configured tool name. ToolTitle also
            // becomes the caption of every message box shown by this class.
            SetToolName(DataService.ToolConfig.ToolName);
            ToolConfigTitle = DataService.ToolConfig.Title;
            // Any account other than EndUser starts the window in engineer mode.
            IsEngineerMode = DataService.Account != AccountTypes.EndUser;
        }

        /// <summary>
        /// Handles the four DataService events: progress, try-me finish, download finish and
        /// downloading state. Each handler only copies a value into a property or shows a message
        /// box.
        /// </summary>
        private void InitializeDataServiceEvent(DataService dataService)
        {
            dataService.ProgressValueChanged += DataService_ProgressValueChanged;
            dataService.TryMeFinishEvent += DataService_TryMeFinishEvent;
            dataService.DownloadFinishEvent += DataService_DownloadFinishEvent;
            dataService.DownloadingEvent += DataService_DownloadingEvent;
        }

        /// <summary>
        /// Every handler attached here is removed again in DeviceDispose, so a new device event
        /// added here needs a matching removal there.
        /// </summary>
        private void InitializeDeviceServiceEvent(UsbDeviceService deviceService)
        {
            deviceService.OtpWriterCConnected += DeviceService_OtpWriterCConnected;
            deviceService.OtpWriterConnected += DeviceService_OtpWriterConnected;
            deviceService.SmartWriterAConnected += DeviceService_SmartWriterAConnected;
            deviceService.RomterConnected += DeviceService_RomterConnected;
            deviceService.QFdbConnected += DeviceService_QFdbConnected;
            deviceService.FdbConnected += DeviceService_FdbConnected;
            deviceService.NxProgrammerConnected += DeviceService_NxProgrammerConnected;
        }

        /// <summary>
        /// Drives IsDownloading and the cancel button from the same flag, so Cancel is available
        /// exactly while a download is reported as running. The deviceType and methodName arguments
        /// are not used.
        /// </summary>
        private void DataService_DownloadingEvent(object sender, DeviceType deviceType, bool isDownloading, string methodName)
        {
            IsDownloading = isDownloading;
            this.IsCancelBtnEnable = isDownloading;
        }

        /// <summary>
        /// A null or empty message means nothing to report and no dialog is shown. Otherwise isFine
        /// chooses an Information or an Error icon.
        /// </summary>
        private void DataService_DownloadFinishEvent(object sender, DeviceType deviceType, bool isFine, string message)
        {
            if (string.IsNullOrEmpty(message)) return;

            this.DialogService.ShowMessageBox(this, message, ToolTitle, MessageBoxButton.OK, isFine ? MessageBoxImage.Information : MessageBoxImage.Error);
        }

        #region UsbDeviceService

        private void DataService_TryMeFinishEvent(object sender, bool isFine, string message)
        {
            if (string.IsNullOrEmpty(message) == false)
            {
                this.DialogService.ShowMessageBox(this, message, ToolTitle, MessageBoxButton.OK, isFine ? MessageBoxImage.Information : MessageBoxImage.Error);
            }

            // Runs even when no message was shown, so a silent success still unlocks downloading
            // and a silent failure locks it again through the HasTryMeDownload setter.
            this.HasTryMeDownload = isFine;
        }

        private void DataService_ProgressValueChanged(object sender, double value)
        {
            // The value is passed through as given, with no range check or clamping.
            ProgressBarValue = value;
        }

        private void DeviceService_NxProgrammerConnected(object sender, bool isConnected)
        {
            IsNxProgrammerConnected = isConnected;
        }

        private void DeviceService_FdbConnected(object sender, bool isConnected)
        {
            IsFdbConnected = isConnected;
        }

        private void DeviceService_QFdbConnected(object sender, bool isConnected)
        {
            IsQFdbConnected = isConnected;
        }

        private void DeviceService_OtpWriterConnected(object sender, bool isConnected)
        {
            IsOtpWriterConnected = isConnected;
        }

        private void DeviceService_OtpWriterCConnected(object sender, bool isConnected)
        {
            IsOtpWriterCConnected = isConnected;
        }

        private void DeviceService_SmartWriterAConnected(object sender, bool isConnected)
        {
            IsSmartWriterAConnected = isConnected;
        }

        private void DeviceService_RomterConnected(object sender, bool isConnected)
        {
            IsRomterConnected = isConnected;
        }

        /// <summary>
        /// Detaches the same seven handlers that InitializeDeviceServiceEvent attached, then
        /// disposes the service and clears the property. Commands that use DeviceService, such as
        /// try-me, download, configure and settings, rely on this not having run yet.
        /// </summary>
        private void DeviceDispose()
        {
            DeviceService.OtpWriterCConnected -= DeviceService_OtpWriterCConnected;
            DeviceService.SmartWriterAConnected -= DeviceService_SmartWriterAConnected;
            DeviceService.OtpWriterConnected -= DeviceService_OtpWriterConnected;
            DeviceService.RomterConnected -= DeviceService_RomterConnected;
            DeviceService.QFdbConnected -= DeviceService_QFdbConnected;
            DeviceService.FdbConnected -= DeviceService_FdbConnected;
            DeviceService.NxProgrammerConnected -= DeviceService_NxProgrammerConnected;
            DeviceService.Dispose();
            DeviceService = null;
        }

        #endregion

        #region ViewModelBase Method
        /// <summary>
        /// Called when this ViewModel is no longer used and can be cleaned-up.
        /// </summary>
        public override void Cleanup()
        {
            // DialogService and DataService are cleared before DeviceDispose. DeviceDispose reads
            // only DeviceService, which is still set at that point.
            base.Cleanup();

            DialogService = null;
            DataService = null;

            DeviceDispose();

            // Temporary files are removed last, and any exception from that removal is caught and
            // discarded so it cannot escape Cleanup.
            try { TempFileManager.Cleanup(); }
            catch (Exception ex) { _ = ex.Message; }
        }
        #endregion

        #region Properity

        #region Service

        /// <summary>
        /// These are set in the constructor and set to null by Cleanup. RefreshClick is the only
        /// member here that reads DataService with a null-conditional access.
        /// </summary>
        private DataService DataService { get; set;}
        private DialogService DialogService { get; set;}
        private UsbDeviceService DeviceService { get; set;}

        #endregion

        #region View

        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
                RaisePropertyChanged("Title");
            }
        }

        public string ToolTitle
        {
            get
            {
                return _toolTitle;
            }
            set
            {
                _toolTitle = value;
                RaisePropertyChanged("ToolTitle");
            }
        }

        public string ToolConfigTitle
        {
            get
            {
                return _toolConfigTitle;
            }
            set
            {
                _toolConfigTitle = value;
                RaisePropertyChanged("ToolConfigTitle");
            }
        }

        public bool IsEngineerMode
        {
            get { return _isEngineerMode; }
            set
            {
                _isEngineerMode = value;
                RaisePropertyChanged("IsEngineerMode");
            }
        }

        public string SelectIcBody
        {
            get { return _selectIcBody; }
            set
            {
                _selectIcBody = value;
                RaisePropertyChanged("SelectIcBody");
            }
        }

        public List<string> IcBodyList
        {
            get { return _icBodyList; }
            set
            {
                _icBodyList = value;
                RaisePropertyChanged("IcBodyList");
            }
        }

        public List<SpiFlashModel> SpiFlashList
        {
            get { return _spiFlashList; }
            set
            {
                _spiFlashList = value;
                RaisePropertyChanged("SpiFlashList");
            }
        }

        public bool IsSpiFlashListEnable
        {
            get { return _isSpiFlashListEnable; }
            set
            {
                _isSpiFlashListEnable = value;
                RaisePropertyChanged("IsSpiFlashListEnable");
            }
        }

        public bool IsNxProgrammerEnable
        {
            get { return _isNxProgrammerEnable; }
            set
            {
                _isNxProgrammerEnable = value;
                RaisePropertyChanged("IsNxProgrammerEnable");
                // IsNxProgrammerEnable feeds all three derived getters, so each is re-raised for
                // bindings to re-read.
                RaisePropertyChanged("IsTryMeBtnEnable");
                RaisePropertyChanged("IsDownloadBtnEnable");
                RaisePropertyChanged("IsDriverConnected");
            }
        }
        /// <summary>
        /// The setter only stores the value and notifies. DataService receives the new size from
        /// SelectSpiFlashChangedEvent, not from here.
        /// </summary>
        public SpiFlashModel SelectSpiFlashSize
        {
            get { return _selectSpiFlashSize; }
            set
            {
                _selectSpiFlashSize = value;
                RaisePropertyChanged("SelectSpiFlashSize");
            }
        }

        public string SpiFlashSizeString
        {
            get { return _spiFlashSizeString; }
            set
            {
                _spiFlashSizeString = value;
                RaisePropertyChanged("SpiFlashSizeString");
            }
        }

        /// <summary>
        /// Each connection setter raises IsDriverConnected plus the button property that reads that
        /// device. Romter, QFdb and Fdb raise the try-me button, the writers raise the download
        /// button, and the NxProgrammer raises both.
        /// </summary>
        public bool IsRomterConnected
        {
            get { return _isRomterConnected; }
            set
            {
                _isRomterConnected = value;
                RaisePropertyChanged("IsRomterConnected");
                RaisePropertyChanged("IsTryMeBtnEnable");
                RaisePropertyChanged("IsDriverConnected");
            }
        }

        public bool IsQFdbConnected
        {
            get { return _isQFdbConnected; }
            set
            {
                _isQFdbConnected = value;
                RaisePropertyChanged("IsQFdbConnected");
                RaisePropertyChanged("IsTryMeBtnEnable");
                RaisePropertyChanged("IsDriverConnected");
            }
        }

        public bool IsFdbConnected
        {
            get { return _isFdbConnected; }
            set
            {
                _isFdbConnected = value;
                RaisePropertyChanged("IsFdbConnected");
                RaisePropertyChanged("IsTryMeBtnEnable");
                RaisePropertyChanged("IsDriverConnected");
            }
        }

        public bool IsOtpWriterConnected
        {
            get { return _isOtpWriterConnected; }
            set
            {
                _isOtpWriterConnected = value;
                RaisePropertyChanged("IsOtpWriterConnected");
                RaisePropertyChanged("IsDownloadBtnEnable");
                RaisePropertyChanged("IsDriverConnected");
            }
        }

        public bool IsOtpWriterCConnected
        {
            get { return _isOtpWriterCConnected; }
            set
            {
                _isOtpWriterCConnected = value;
                RaisePropertyChanged("IsOtpWriterCConnected");
                RaisePropertyChanged("IsDownloadBtnEnable");
                RaisePropertyChanged("IsDriverConnected");
            }
        }

        public bool IsSmartWriterAConnected
        {
            get { return _isSmartWriterAConnected; }
            set
            {
                _isSmartWriterAConnected = value;
                RaisePropertyChanged("IsSmartWriterAConnected");
                RaisePropertyChanged("IsDownloadBtnEnable");
                RaisePropertyChanged("IsDriverConnected");
            }
        }

        public bool IsNxProgrammerConnected
        {
            get { return _isNxProgrammerConnected; }
            set
            {
                _isNxProgrammerConnected = value;
                RaisePropertyChanged("IsNxProgrammerConnected");
                RaisePropertyChanged("IsTryMeBtnEnable");
                RaisePropertyChanged("IsDownloadBtnEnable");
                RaisePropertyChanged("IsDriverConnected");
            }
        }


        /// <summary>
        /// Computed on every read from the seven connection flags. It has no backing field and is
        /// re-raised by each connection setter.
        /// </summary>
        public bool IsDriverConnected
        {
            get
            {
                return IsRomterConnected ||
                            IsQFdbConnected ||
                            IsFdbConnected ||
                            IsOtpWriterConnected ||
                            IsOtpWriterCConnected ||
                            IsSmartWriterAConnected ||
                            IsNxProgrammerConnected;
            }
        }

        public bool IsTryMeBtnEnable
        {
            get
            {
                // While a download runs, the button is off. Example: with only a Romter connected,
                // a Ny5A chip gives true whatever IsTryMeEnable is, but an Nx1A chip gives true
                // only when ToolConfig.IsTryMeEnable is set. A connected NxProgrammer does not
                // count for a Ny5A chip.
                if (IsDownloading)
                    return false;
                // A try-me needs a try-me device, and for Nx1A and Nx1EF it also needs
                // IsTryMeEnable in the tool config. The NxProgrammer counts only when the chip
                // family enables it.
                return (IsRomterConnected ||
                            IsQFdbConnected ||
                            IsFdbConnected ||
                            (IsNxProgrammerEnable && IsNxProgrammerConnected))
                            && ((new ChipService().GetNyChipFamily(DataService.OtpId) != NyChipFamily.Nx1A
                                    && new ChipService().GetNyChipFamily(DataService.OtpId) != NyChipFamily.Nx1EF)
                                || DataService.ToolConfig.IsTryMeEnable);
            }
        }

        public bool IsDownloadBtnEnable
        {
            get
            {
                if (IsDownloading)
                    return false;

                // For families other than Nx1A and Nx1EF, and for any family when IsTryMeEnable
                // is on, programming is locked until a try-me has succeeded. For Nx1A and Nx1EF
                // with try-me disabled, a writer connection is enough.
                if (!HasTryMeDownload
                        && ((new ChipService().GetNyChipFamily(DataService.OtpId) != NyChipFamily.Nx1A
                                && new ChipService().GetNyChipFamily(DataService.OtpId) != NyChipFamily.Nx1EF)
                            || DataService.ToolConfig.IsTryMeEnable))
                {
                    return false;
                }
                // Example: an Nx1A chip with try-me disabled, no try-me done and an OtpWriter
                // connected skips the guard and returns true. A Ny2A chip without a successful
                // try-me returns false at the guard even with a writer connected.
                return (IsOtpWriterConnected ||
                            IsOtpWriterCConnected ||
                            IsSmartWriterAConnected ||
                            (IsNxProgrammerEnable && IsNxProgrammerConnected));
            }
        }

        public bool IsCancelBtnEnable
        {
            get
            {
                return _isCancelBtnEnable;
            }
            set
            {
                _isCancelBtnEnable = value;
                RaisePropertyChanged("IsCancelBtnEnable");
            }
        }

        /// <summary>
        /// The setter notifies only IsDownloadBtnEnable, the derived property that reads this flag.
        /// IsTryMeBtnEnable does not depend on it.
        /// </summary>
        public bool HasTryMeDownload
        {
            get
            {
                return _hasTryMeDownload;
            }
            set
            {
                _hasTryMeDownload = value;
                RaisePropertyChanged("IsDownloadBtnEnable");
            }
        }

        /// <summary>
        /// Both button getters return false while this is true, so both are re-raised along with
        /// the flag itself.
        /// </summary>
        public bool IsDownloading
        {
            get { return _isDownloading; }
            set
            {
                _isDownloading = value;
                RaisePropertyChanged("IsDownloading");
                RaisePropertyChanged("IsTryMeBtnEnable");
                RaisePropertyChanged("IsDownloadBtnEnable");

            }
        }
        public double ProgressBarValue
        {
            get { return _progressBarValue; }
            set
            {
                _progressBarValue = value;
                RaisePropertyChanged("ProgressBarValue");
            }
        }

        #endregion

        #region Closed Window
        /// <summary>
        /// Gets the ClosedCommand.
        /// </summary>
        public ICommand ClosedCommand
        {
            get
            {
                return _closedCommand ?? (_closedCommand = new RelayCommand<EventArgs>(ClosedEvent));
            }
        }

        /// <summary>
        /// CloseMethod runs before Cleanup because Cleanup sets DataService to null. Swapping the
        /// two calls would leave no service to close.
        /// </summary>
        private void ClosedEvent(EventArgs obj)
        {
            DataService.CloseMethod();
            Cleanup();
        }
        #endregion

        #region Menu Event
        /// <summary>
        /// Gets the ImportCommand.
        /// </summary>
        public ICommand ImportCommand
        {
            get
            {
                return _importCommand ?? (_importCommand = new RelayCommand(
                                      ImportClick, CanImport));
            }
        }

        /// <summary>
        /// Import and export are refused during a download. The settings and configure-download
        /// dialogs still open, but with IsEnable false.
        /// </summary>
        private bool CanImport()
        {
            return (IsDownloading == false);
        }
        /// <summary>
        /// The dialog edits the shared ToolConfig object in place. Only changed chip settings come
        /// back, and nothing is imported or saved unless the dialog returns true.
        /// </summary>
        private void ImportClick()
        {
            ToolConfigFile toolConfig = DataService.ToolConfig;

            ImportProjectViewModel model = new ImportProjectViewModel(toolConfig);
            bool? returnResult = DialogService.ShowDialog<View.ImportProjectDialog>(this, model);

            if (returnResult != true) return;

            List<ChipSettingModel> settingList = model.ChangedProjectList;

            ConfigProjectPathChanged(settingList, toolConfig);
            DataService.SaveToolConfig();
        }

        /// <summary>
        /// Each ChipName is a family description string converted back to NyChipFamily. The project
        /// is imported before its path is stored, so if ImportProject throws, that family's path
        /// stays unchanged and the caller's save does not run. An empty list changes nothing.
        /// </summary>
        private void ConfigProjectPathChanged(List<ChipSettingModel> settingList, ToolConfigFile toolConfig)
        {
            ProjectService projectService = new ProjectService();
            foreach (ChipSettingModel chipSet in settingList)
            {
                NyChipFamily family = EnumUtils.GetValueFromDescription<NyChipFamily>(chipSet.ChipName);
                projectService.ImportProject(family, chipSet.ProjectPath);
                toolConfig.ProjectFilePath[family] = chipSet.ProjectPath;
            }
        }

        /// <summary>
        /// Gets the ExportCommand.
        /// </summary>
        public ICommand ExportCommand
        {
            get
            {
                return _exportCommand ?? (_exportCommand = new RelayCommand(
                                      ExportClick, CanExport));
            }
        }

        private bool CanExport()
        {
            return (IsDownloading == false);
        }

        /// <summary>
        /// The DataService values are read into locals once, and the output path is chosen through
        /// a file dialog. Then the family's project option is filled, and a ProjectConfig goes to
        /// ExportProject.
        /// </summary>
        private void ExportClick()
        {
            ChipService chipService = new ChipService();
            ProjectService projectService = new ProjectService();

            var dataService = this.DataService;
            NyOtpId otpId = dataService.OtpId;
            ObservableCollection<AudioFileModel> modelList = dataService.AudioFiles;
            AccountTypes accountType = dataService.Account;
            int mainVolume = dataService.MainVolumeValue;
            ToolConfigFile toolConfig = dataService.ToolConfig;
            int spiFlashSize = dataService.SpiFlashSize;
            int ppGain = dataService.PpGainValue;

            DialogService dialogService = this.DialogService;

            NyChipFamily otpChip = chipService.GetNyChipFamily(otpId);
            SaveFileInfo info = this.GetSaveFileInfo(otpChip);

            // Families without a file filter get null from GetSaveFileInfo, and export stops
            // without a message.
            if (info == null) return;

            List<string> resultFilePaths;
            bool? returnResult = dialogService.SaveFileDialog(this, info, out resultFilePaths);

            if (returnResult != true) return;
            // The dialog may return several paths, but only the first is used. An empty result
            // ends the export quietly.
            if (resultFilePaths.Count <= 0) return;

            // The export works on the AudioFile objects held by the bound models, not on the
            // models themselves.
            List<AudioFile> audioFiles = (from AudioFileModel i in modelList select i.AudioFile).ToList();

            string path = resultFilePaths[0];
            IProjectOption projectOption = projectService.GetProjectOption(otpChip);

            // These families take only the main volume, set through a cast to AbstractQcOption.
            // Nx1A and Nx1EF use as-casts and skip their settings if the option has another type.
            // Every other family exports its option as returned.
            if (otpChip == NyChipFamily.Ny4A || otpChip == NyChipFamily.Ny5A || otpChip == NyChipFamily.IxbeZo
                || otpChip == NyChipFamily.Ny6A || otpChip == NyChipFamily.Ny7A)
            {
                ((AbstractQcOption)projectOption).MainVolume = mainVolume;
            }
            else if (otpChip == NyChipFamily.Nx1A)
            {
                Nx1AProjectOption nx1a = projectOption as Nx1AProjectOption;
                if (nx1a != null)
                {
                    nx1a.MainVolume = mainVolume;
                    nx1a.PpGainValue = ppGain;
                    nx1a.SpiFlashSize = spiFlashSize;
                    // The SPI project sits beside the chosen file. Example: out\demo.qc gives
                    // out\demo_SPI.spiprj. IsSpiBuildBin is cleared for the export.
                    string spiProjcetPath = Path.GetDirectoryName(path) + "\\" + Path.GetFileNameWithoutExtension(path) + "_SPI.spiprj";
                    nx1a.SpiProjectPath = spiProjcetPath;
                    nx1a.IsSpiBuildBin = false;
                }
            }
            else if (otpChip == NyChipFamily.Nx1EF)
            {
                // Nx1EF gets the same fields as Nx1A except the PP gain value.
                Nx1EFProjectOption nx1ef = projectOption as Nx1EFProjectOption;
                if (nx1ef != null)
                {
                    nx1ef.MainVolume = mainVolume;
                    nx1ef.SpiFlashSize = spiFlashSize;
                    string spiProjcetPath = Path.GetDirectoryName(path) + "\\" + Path.GetFileNameWithoutExtension(path) + "_SPI.spiprj";
                    nx1ef.SpiProjectPath = spiProjcetPath;
                    nx1ef.IsSpiBuildBin = false;
                }
            }

            var config = new ProjectConfig()
            {
                OtpId = otpId,
                AudioFiles = audioFiles,
                Account = accountType,
                ToolConfig = toolConfig,
                Option = projectOption
            };

            List<string> messageList;
            // The messages that ExportProject returns are not shown. On failure one fixed
            // dictionary message is displayed, and on success nothing is shown.
            if (projectService.ExportProject(config, path, out messageList) == false)
            {
                dialogService.ShowMessageBox(this, MessageDictionary.GetMessage(21), ToolTitle, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// The QC-style and Nx families share the .qc filter, and Ny2A and Ny3B use .prj. Any other
        /// family returns null, which ExportClick treats as not exportable. RestoreDirectory is set
        /// on every returned info.
        /// </summary>
        private SaveFileInfo GetSaveFileInfo(NyChipFamily chipType)
        {
            SaveFileInfo saveFileInfo = new SaveFileInfo
            {
                Title = "Export",
                RestoreDirectory = true,
            };

            switch (chipType)
            {
                case NyChipFamily.Ny4A:
                case NyChipFamily.Ny5A:
                case NyChipFamily.IxbeZo:
                case NyChipFamily.Ny6A:
                case NyChipFamily.Ny7A:
                case NyChipFamily.Nx1A:
                case NyChipFamily.Nx1EF:
                    saveFileInfo.Filter = "QC Files (*.qc)|*.qc";
                    return saveFileInfo;

                case NyChipFamily.Ny2A:
                case NyChipFamily.Ny3B:
                    saveFileInfo.Filter = "PRJ Files (*.prj)|*.prj";
                    return saveFileInfo;
            }

            return null;
        }
        /// <summary>
        /// Gets the SettingsCommand.
        /// </summary>
        public ICommand SettingsCommand
        {
            get
            {
                return _settingsCommand ?? (_settingsCommand = new RelayCommand(
                                      SettingsClick));
            }
        }

        /// <summary>
        /// ToolConfig is edited in place only after the dialog returns true. The old sample rates
        /// and bandwidths are compared first, so audio files whose quality level changed can be
        /// marked for rebuild.
        /// </summary>
        private void SettingsClick()
        {
            ToolConfigFile toolConfig = DataService.ToolConfig;
            ChipService chipService = new ChipService();
            NyChipFamily currentOtp = chipService.GetNyChipFamily(DataService.OtpId);
            SettingDialogViewModel model = new SettingDialogViewModel(toolConfig, currentOtp)
            {
                IsEnable = IsDownloading == false
            };

            bool? returnResult = DialogService.ShowDialog<SettingDialog>(this, model);

            if (returnResult != true) return;

            // These six comparisons must run before the assignments below, which overwrite the old
            // values they compare against.
            bool isLowIfResult = toolConfig.LowSampleRate != model.LowSampleRateValue;
            bool isMidIfResult = toolConfig.MiddleSampleRate != model.MiddleSampleRateValue;
            bool isHighIfResult = toolConfig.HighSampleRate != model.HighSampleRateValue;
            bool isLowBaResult = toolConfig.LowBandwidth != model.LowBandwidthValue;
            bool isMidBaResult = toolConfig.MiddleBandwidth != model.MiddleBandwidthValue;
            bool isHighBaResult = toolConfig.HighBandwidth != model.HighBandwidthValue;

            toolConfig.ToolName = model.ToolName;
            toolConfig.Company = model.Company;
            toolConfig.Mail = model.Mail;
            toolConfig.Web = model.Web;
            toolConfig.Title = model.Title;
            toolConfig.Speaker = model.SpeakerValue;
            toolConfig.HighClockFrequency = model.HighClockFrequencyValue;
            toolConfig.Lvr = model.LvrValue;
            toolConfig.LowSampleRate = (int)model.LowSampleRateValue;
            toolConfig.MiddleSampleRate = (int)model.MiddleSampleRateValue;
            toolConfig.HighSampleRate = (int)model.HighSampleRateValue;
            toolConfig.LowBandwidth = model.LowBandwidthValue;
            toolConfig.MiddleBandwidth = model.MiddleBandwidthValue;
            toolConfig.HighBandwidth = model.HighBandwidthValue;
            toolConfig.IsQBassEnabled = model.IsQBassEnabled;
            toolConfig.SpiVoiceSentence = model.SpiVoiceSentenceValue;
            toolConfig.IsTryMeEnable = model.IsTryMeEnable;

            // Project path changes from this dialog go through the same import-and-store path as
            // ImportClick, before the config is saved.
            List<ChipSettingModel> settingList = model.ChangedProjectList;

            ConfigProjectPathChanged(settingList, toolConfig);

            DataService.SaveToolConfig();
            SetToolName(toolConfig.ToolName);
            // The new name is passed to both the window captions and the device service, as the
            // constructor does.
            DeviceService.ToolTitle = toolConfig.ToolName;
            ToolConfigTitle = toolConfig.Title;

            // Each audio file is flagged only for its own quality level, and |= keeps any earlier
            // rebuild flag set. Example: changing only HighBandwidth flags High files and leaves
            // Middle and Low files as they were.
            foreach (AudioFileModel audioFile in DataService.AudioFiles)
            {
                switch (audioFile.QualityType)
                {
                    case QualityTypes.High:
                        audioFile.IsNeedToRebuilded |= (isHighIfResult || isHighBaResult);
                        break;

                    case QualityTypes.Middle:
                        audioFile.IsNeedToRebuilded |= (isMidIfResult || isMidBaResult);
                        break;

                    case QualityTypes.Low:
                        audioFile.IsNeedToRebuilded |= (isLowIfResult || isLowBaResult);
                        break;
                }
            }

            // Both button properties are re-raised because IsTryMeEnable may have changed, and
            // both getters read it for Nx1A and Nx1EF.
            DataService.SettingChanged();
            RaisePropertyChanged("IsTryMeBtnEnable");
            RaisePropertyChanged("IsDownloadBtnEnable");
        }

        /// <summary>
        /// Gets the FastEngineerModeCommand.
        /// </summary>
        public ICommand FastEngineerModeCommand
        {
            get
            {
                return _fastEngineerModeCommand ?? (_fastEngineerModeCommand = new RelayCommand(
                                      FastEngineerModeMethod));
            }
        }

        /// <summary>
        /// Toggles without a login, either from engineer mode back to EndUser or to the same
        /// account type that the Locker unlock uses.
        /// </summary>
        private void FastEngineerModeMethod()
        {
            if (IsEngineerMode)
            {
                DataService.ChangeAccount(this, AccountTypes.EndUser);
                IsEngineerMode = false;
                return;
            }
            DataService.ChangeAccount(this, AccountTypes.Quaneno);
            IsEngineerMode = true;
        }

        /// <summary>
        /// Gets the EngineerModeCommand.
        /// </summary>
        public ICommand EngineerModeCommand
        {
            get
            {
                return _engineerModeCommand ?? (_engineerModeCommand = new RelayCommand(
                                      EngineerModeMethod));
            }
        }

        /// <summary>
        /// A confirmed login passes its account type, client name and password to ChangeAccount. A
        /// cancelled dialog or an EndUser result changes nothing.
        /// </summary>
        private void EngineerModeMethod()
        {
            LoginViewModel model = new LoginViewModel();
            model.ToolTitle = ToolTitle;

            bool? returnResult = DialogService.ShowDialog<LoginDialog>(this, model);

            if (returnResult != true) return;

            AccountTypes type = model.AccountType;
            string clientName = model.ClientName;
            string password = model.Password;

            ChangeAccount(type, clientName, password);
        }

        /// <summary>
        /// Created on the first run of EngineerModeHideCommand and kept afterwards, so the Unlock
        /// handler is attached only once.
        /// </summary>
        private Locker Locker { get; set; }

        public ICommand EngineerModeHideCommand
        {
            get
            {
                return _engineerModeHideCommand ?? (_engineerModeHideCommand = new RelayCommand(
                        QuanenoEngineerModeFunction));
            }
        }

        /// <summary>
        /// Every run calls Check on the same Locker. When it raises Unlock, the account switches
        /// with an empty name and password, and the OfficeType argument is ignored.
        /// </summary>
        private void QuanenoEngineerModeFunction()
        {
            if (Locker == null)
            {
                Locker = new Locker();
                Locker.Unlock += (OfficeType type) =>
                {
                    const AccountTypes entype = AccountTypes.Quaneno;
                    ChangeAccount(entype, string.Empty, string.Empty);
                };
            }

            Locker?.Check();
        }

        /// <summary>
        /// Only Agents saves the name and password with SaveToolConfig. The other engineer account
        /// just changes the account and the mode, and default shares the EndUser branch, so any
        /// unexpected value does nothing.
        /// </summary>
        private void ChangeAccount(AccountTypes type, string name, string password)
        {
            switch (type)
            {
                default:
                case AccountTypes.EndUser:
                    return;

                case AccountTypes.Agents:
                    DataService.ChangeAccount(this, type);
                    IsEngineerMode = true;
                    DataService.SaveToolConfig(name, password);
                    return;

                case AccountTypes.Quaneno:
                    DataService.ChangeAccount(this, type);
                    IsEngineerMode = true;
                    return;
            }
        }

        /// <summary>
        /// Gets the HistoryCommand.
        /// </summary>
        public ICommand HistoryCommand
        {
            get
            {
                return _historyCommand ?? (_historyCommand = new RelayCommand(
                                      HistoryClcik));
            }
        }

        private void HistoryClcik()
        {
            DialogService.ShowHistoryDialog(this);
        }

        /// <summary>
        /// Gets the AboutCommand.
        /// </summary>
        public ICommand AboutCommand
        {
            get
            {
                return _aboutCommand ?? (_aboutCommand = new RelayCommand(
                                      AboutClick));
            }
        }

        private void AboutClick()
        {
            ToolConfigFile toolConfig = DataService.ToolConfig;
            DialogService.ShowAboutDialog(this, toolConfig.ToolName, toolConfig.Company, toolConfig.Mail, toolConfig.Web);
        }
        /// <summary>
        /// Gets the ExitCommand.
        /// </summary>
        public ICommand ExitCommand
        {
            get
            {
                return _exitCommand ?? (_exitCommand = new RelayCommand(
                                      ExitClick));
            }
        }

        private void ExitClick()
        {
            // Shuts down the whole WPF application, not just this window.
            Application.Current.Shutdown();
        }


        /// <summary>
        /// Gets the RefreshCommand.
        /// </summary>
        public ICommand RefreshCommand
        {
            get
            {
                return _refreshCommand ?? (_refreshCommand = new RelayCommand(
                                      RefreshClick));
            }
        }

        private void RefreshClick()
        {
            // The null-conditional makes a refresh after Cleanup do nothing.
            DataService?.RefreshBrowsers(this);
        }
        #endregion

        #region Download Event
        /// <summary>
        /// Gets the ConfigDownloadCommand.
        /// </summary>
        public ICommand ConfigDownloadCommand
        {
            get
            {
                return _configDownloadCommand ?? (_configDownloadCommand = new RelayCommand(
                                      ConfigDownloadClick));
            }
        }

        /// <summary>
        /// ConfigDownloadType changes only when the dialog is confirmed. model.Cleanup runs whether
        /// or not it was confirmed.
        /// </summary>
        private void ConfigDownloadClick()
        {
            ChipService chipService = new ChipService();
            NyChipFamily otpChip = chipService.GetNyChipFamily(DataService.OtpId);
            UsbDeviceService deviceService = this.DeviceService;

            ConfigureDownloadViewModel model = new ConfigureDownloadViewModel(otpChip, deviceService, ConfigDownloadType)
            {
                IsEnable = IsDownloading == false
            };

            bool? isEnter = DialogService.ShowDialog<ConfigureDownloadDialog>(this, model);
            if (isEnter == true)
            {
                this.ConfigDownloadType = model.ConfigDownloadType;
            }

            model.Cleanup();
        }

        /// <summary>
        /// Gets the TryMeCommand.
        /// </summary>
        public ICommand TryMeCommand
        {
            get
            {
                return _tryMeCommand ?? (_tryMeCommand = new RelayCommand(
                                      TryMeClick));
            }
        }

        private void TryMeClick()
        {
            var deviceService = this.DeviceService;
            var dataService = this.DataService;

            var dialogService = this.DialogService;

            var otpId = dataService.OtpId;
            var device = GetTryMeDevice();

            // The device is validated before the audio list is checked, so a device problem is
            // reported ahead of an empty project.
            var deviceResult = deviceService.ValidateDevice(device, otpId);

            if (deviceResult.Success == false)
            {
                dialogService.ShowMessageBox(this, deviceResult.Messages, ToolTitle, MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            var audioList = DataService.AudioFiles;
            if (audioList.Count == 0)
            {
                var message = MessageDictionary.GetMessage(7);
                this.DialogService.ShowMessageBox(this, message, ToolTitle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                return;
            }

            // After a successful try-me the earlier build is reused. Otherwise a build runs first.
            // A failed try-me clears the flag again through TryMeFinishEvent.
            if (HasTryMeDownload)
            {
                DataService.TryMeWithoutBuild(deviceService, device);

            }
            else
            {
                DataService.TryMeWithBuild(deviceService, device);
            }
        }

        /// <summary>
        /// Gets the DownloadOtpCommand.
        /// </summary>
        public ICommand DownloadOtpCommand
        {
            get
            {
                return _downloadOtpCommand ?? (_downloadOtpCommand = new RelayCommand(
                                      DownloadOtpClick));
            }
        }

        private void DownloadOtpClick()
        {
            // Ends without a message when no writer is connected. Unlike IsDownloadBtnEnable, the
            // NxProgrammer counts here regardless of family, and GetDownloadDevice then applies
            // the family rule.
            if (IsSmartWriterAConnected == false
                && IsOtpWriterCConnected == false
                && IsOtpWriterConnected == false
                && IsNxProgrammerConnected == false)
                return;

            var deviceService = DeviceService;
            var dataService = DataService;
            var dialogService = DialogService;

            var otpId = dataService.OtpId;
            ChipService chipService = new ChipService();
            var chipFamily = chipService.GetNyChipFamily(otpId);
            DeviceType device = GetDownloadDevice(chipFamily);
            // Unknow arises, for example, when only an NxProgrammer is connected and the chip is
            // not Nx1A or Nx1EF.
            if (device == DeviceType.Unknow)
                return;

            DownloadActionType actionType = DownloadActionType.All;
            // Only Nx1A and Nx1EF ask which parts to program. The choice is remembered as the
            // default for the next time. Cancelling the dialog aborts the download.
            if (chipFamily == NyChipFamily.Nx1A || chipFamily == NyChipFamily.Nx1EF)
            {
                DownloadActionViewModel model = new DownloadActionViewModel(Nx1DownloadActionType);
                bool? returnResult = DialogService.ShowDialog<DownloadActionDialog>(this, model);

                if (returnResult != true) return;
                Nx1DownloadActionType = model.DownloadAction;
                actionType = model.DownloadAction;
            }

            // An UnKnow action from the dialog aborts without a message.
            if (actionType == DownloadActionType.UnKnow)
            {
                return;
            }

            // Validation follows the action dialog, so the parts to program are chosen before the
            // writer is checked.
            var writerResult = deviceService.ValidateDevice(device, otpId);
            if (writerResult.Success == false)
            {
                dialogService.ShowMessageBox(this, writerResult.Messages, ToolTitle, MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            // The actual download and its progress, finish and downloading events are handled by
            // DataService. This view model sees them through the handlers above.
            dataService.DownloadToOtp(deviceService, device, actionType);
        }

        private DeviceType GetDownloadDevice(NyChipFamily chipFamily)
        {
            // Later checks overwrite earlier ones, so the effective priority is SmartWriterA, then
            // NxProgrammer (only for Nx1A or Nx1EF), then OtpWriterC, then OtpWriterB. None is
            // returned when no writer applies.
            var device = DeviceType.Unknow;
            // Example: OtpWriterC plus NxProgrammer with an Nx1EF chip gives NxProgrammerToOtp,
            // and with a Ny6A chip gives OtpWriterC. Adding a SmartWriterA makes it SmartWriterA
            // in both cases.
            if (IsOtpWriterConnected) device = DeviceType.OtpWriter;
            if (IsOtpWriterCConnected) device = DeviceType.OtpWriterC;

            if (IsNxProgrammerConnected)
            {
                if (chipFamily == NyChipFamily.Nx1A || chipFamily == NyChipFamily.Nx1EF)
                {
                    device = DeviceType.NxProgrammerToOtp;
                }
            }

            if (IsSmartWriterAConnected) device = DeviceType.SmartWriterA;

            return device;
        }

        /// <summary>
        /// Fdb and QFdb count as one kind here. With two or more kinds connected,
        /// ConfigDownloadType decides. With one kind, the order is Romter, Fdb, QFdb, NxProgrammer,
        /// and with none the result stays Romter.
        /// </summary>
        private DeviceType GetTryMeDevice()
        {
            var config = ConfigDownloadType;
            var result = DeviceType.Romter;

            var isQf = (IsFdbConnected || IsQFdbConnected);
            var isRom = IsRomterConnected;
            var isNx = (IsNxProgrammerConnected && IsNxProgrammerEnable);

            // True exactly when at least two of the three kinds are present. The three-way term is
            // already covered by the pairs.
            if((isRom && isQf && isNx)|| (isRom && isQf) || (isRom && isNx) || (isQf && isNx))
            {
                switch (config)
                {
                    case ConfigDownloadType.Romter:
                        result = DeviceType.Romter;
                        break;
                    case ConfigDownloadType.NxProgrammer:
                        result = DeviceType.NxProgrammerToFdb;
                        break;
                    // QFdb overrides Fdb when both are connected. If neither is connected, for
                    // example with a Romter and an NxProgrammer, the result stays Romter.
                    case ConfigDownloadType.Fdb:
                        if (IsFdbConnected) result = DeviceType.Fdb;
                        if (IsQFdbConnected) result = DeviceType.QFdb;
                        break;
                }
            }
            else
            {
                if (IsRomterConnected)
                {
                    result = DeviceType.Romter;
                }
                else if (IsFdbConnected)
                {
                    result = DeviceType.Fdb;
                }
                else if (IsQFdbConnected)
                {
                    result = DeviceType.QFdb;
                }
                else if (IsNxProgrammerConnected && IsNxProgrammerEnable)
                {
                    result = DeviceType.NxProgrammerToFdb;
                }
            }

            return result;
        }
        /// <summary>
        /// Gets the CancelCommand.
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                return _cancelCommand ?? (_cancelCommand = new RelayCommand(
                                      CancelClick));
            }
        }

        private void CancelClick()
        {
            // The button is disabled at once instead of waiting for DownloadingEvent to report the
            // end of the download.
            IsCancelBtnEnable = false;
            DataService.CancelDownload();
        }
        #endregion

        #region ComboBox
        /// <summary>
        /// Gets the IcBodyComboBoxMouseWheelCommand.
        /// </summary>
        public ICommand IcBodyComboBoxMouseWheelCommand
        {
            get
            {
                return _icBodyComboBoxMouseWheelCommand ?? (_icBodyComboBoxMouseWheelCommand = new RelayCommand<MouseWheelEventArgs>(
                                      IcBodyComboBoxMouseWheel));
            }
        }

        /// <summary>
        /// The event is marked handled only while the drop-down is closed, so the combo box does
        /// not act on the wheel then. With the list open, the wheel is left to the control.
        /// </summary>
        private void IcBodyComboBoxMouseWheel(MouseWheelEventArgs e)
        {
            var cBox = e.Source as ComboBox;
            if (cBox == null) return;

            if (cBox.IsDropDownOpen == false)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Gets the SelectIcbodyCommand.
        /// </summary>
        public ICommand SelectIcBodyCommand
        {
            get
            {
                return _selectIcbodyCommand ?? (_selectIcbodyCommand = new RelayCommand<SelectionChangedEventArgs>(
                                      SelectIcBodyChangeEvent));
            }
        }

        /// <summary>
        /// Order of steps: header rows are skipped, an unchanged id is ignored, and a family change
        /// is confirmed. Then the NxProgrammer and try-me device settings are adjusted and the SPI
        /// flash state is updated, before DataService switches the chip.
        /// </summary>
        private void SelectIcBodyChangeEvent(SelectionChangedEventArgs e)
        {
            var comboBox = e.Source as ComboBox;
            if (comboBox == null) return;

            var dataService = this.DataService;
            DialogService dialogService = this.DialogService;
            ChipService chipService = new ChipService();

            var item = e.AddedItems[0].ToString();
            NyOtpId otpId = EnumUtils.GetValueFromDescription<NyOtpId>(e.AddedItems[0].ToString());

            // For an entry that resolves to Unknow, the selection moves one row down. That raises
            // SelectionChanged again, this time for the next entry.
            if (otpId == NyOtpId.Unknow)
            {
                comboBox.SelectedIndex += 1;
                return;
            }

            // Reselecting the current id does nothing.
            if (EnumUtils.GetValueFromDescription<NyOtpId>(item) == dataService.OtpId) return;

            NyChipFamily nextFamily = chipService.GetNyChipFamily(otpId);
            // A family change needs a Yes. Answering No restores the current id's string, which
            // re-enters this handler and returns at the same-id check above.
            if (nextFamily != chipService.GetNyChipFamily(dataService.OtpId))
            {
                string message = MessageDictionary.GetMessage(1);
                MessageBoxResult resultDlg = dialogService.ShowMessageBox(this, message, ToolTitle, MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
                if (resultDlg == MessageBoxResult.No)
                {
                    comboBox.SelectedItem = EnumUtils.GetString(dataService.OtpId);
                    return;
                }
            }


            bool isNxProgrammerEnable = nextFamily == NyChipFamily.Nx1A || nextFamily == NyChipFamily.Nx1EF;

            this.IsNxProgrammerEnable = isNxProgrammerEnable;

            if (isNxProgrammerEnable == false)
            {
                // A stored NxProgrammer preference falls back to Fdb when the new family cannot
                // use that device.
                if (ConfigDownloadType == ConfigDownloadType.NxProgrammer)
                    ConfigDownloadType = ConfigDownloadType.Fdb;
            }

            // Runs with the new id before ChangeIc, while DataService.OtpId still holds the old
            // one. CheckSpiFlash uses only the id passed in.
            CheckSpiFlash(otpId, dataService);

            dataService.ChangeIc(this, otpId);

            // Both buttons depend on the family through their getters, so they are re-raised after
            // ChangeIc has switched the chip.
            RaisePropertyChanged("IsTryMeBtnEnable");
            RaisePropertyChanged("IsDownloadBtnEnable");
        }

        private void CheckSpiFlash(NyOtpId id, DataService dataService)
        {
            var chipService = new ChipService();
            var spiFlashService = new SpiFlashService();
            var nyChipFamily = chipService.GetNyChipFamily(id);
            var isSupportSpiFalsh = (nyChipFamily == NyChipFamily.Nx1A || nyChipFamily == NyChipFamily.Nx1EF);


            // The size list is selectable only for Nx1A or Nx1EF ids that
            // IsSupportSpiEnableSelect does not claim. Otherwise the size is fixed by the id's
            // flash type.
            var isSpiFlashListEneble = isSupportSpiFalsh && !IsSupportSpiEnableSelect(id);
            IsSpiFlashListEnable = isSpiFlashListEneble;

            // The size string is set for every chip, including chips without SPI support.
            var flashType = spiFlashService.GetSpiFlashType(id);
            SpiFlashSizeString = spiFlashService.GetSpiFlashSizeString(flashType);

            // Families other than Nx1A and Nx1EF stop here, and DataService's SPI size is left as
            // it was.
            if (isSupportSpiFalsh == false) return;

            // Example: for an Nx1A id not matched by IsSupportSpiEnableSelect, every size entry is
            // enabled and the selected size is pushed only if it differs. For a matched id, the
            // size comes from the id's flash type instead.
            if (IsSpiFlashListEnable)
            {
                foreach (var model in SpiFlashList)
                {
                    model.IsEnable = true;
                }

                if (dataService.SpiFlashSize != SelectSpiFlashSize.Size)
                {
                    dataService.SetSpiFlash(this, SelectSpiFlashSize.Size, isChangeValueOnly: true);
                }
            }
            else
            {
                var size = spiFlashService.GetSpiFlashSize(flashType);
                dataService.SetSpiFlash(this, size, isChangeValueOnly: true);
            }
        }

        /// <summary>
        /// Returns true when any of the ChipUtils checks IsNx1S, IsNx1M or IsNx1EFM matches the id.
        /// CheckSpiFlash then locks the size list for that id.
        /// </summary>
        public bool IsSupportSpiEnableSelect(NyOtpId id)
        {
            if (ChipUtils.IsNx1S(id))
                return true;

            if (ChipUtils.IsNx1M(id))
                return true;

            if (ChipUtils.IsNx1EFM(id))
                return true;

            return false;
        }

        /// <summary>
        /// Gets the SelectSpiFlashCommand.
        /// </summary>
        public ICommand SelectSpiFlashCommand
        {
            get
            {
                return _selectSpiFlashCommand ?? (_selectSpiFlashCommand = new RelayCommand<SelectionChangedEventArgs>(
                                      SelectSpiFlashChangedEvent));
            }
        }

        /// <summary>
        /// Pushes the bound selection to DataService without isChangeValueOnly, unlike
        /// CheckSpiFlash. A null selection is ignored, and the event arguments are not used.
        /// </summary>
        private void SelectSpiFlashChangedEvent(SelectionChangedEventArgs e)
        {
            var dataService = this.DataService;
            var selectFlash = SelectSpiFlashSize;
            if (selectFlash == null) return;
            dataService.SetSpiFlash(this, selectFlash.Size);
        }

        /// <summary>
        /// Example: the name Demo gives Title "Demo 3.40" and ToolTitle "Demo".
        /// </summary>
        private void SetToolName(string name)
        {
            string title = name + " 3.40";

            Title = title;
            ToolTitle = name;
        }

        /// <summary>
        /// Rows are built family by family, in the order the dictionary enumerates them. Each
        /// family adds one header row followed by the display strings of its ids, so a family with
        /// two ids adds three rows.
        /// </summary>
        public List<string> GetTotaleIcBody()
        {
            ChipService chipService = new ChipService();
            Dictionary<NyChipFamily, List<NyOtpId>> totalChips = chipService.GetTotalNyChip();
            List<string> icBodyList = new List<string>();

            foreach (KeyValuePair<NyChipFamily, List<NyOtpId>> pair in totalChips)
            {
                List<string> items = new List<string>();
                string familyName = EnumUtils.GetString(pair.Key);

                switch (pair.Key)
                {
                    case NyChipFamily.Ny3B:
                        // Only the first three characters of the Ny3B family name are shown
                        // in its header.
                        items.Add("---- " + familyName.Substring(0, 3) + " ----");
                        break;

                    // The Nx1EF header uses three dashes on each side instead of four.
                    case NyChipFamily.Nx1EF:
                        items.Add("--- " + familyName + " ---");
                        break;

                    default:
                        items.Add("---- " + familyName + " ----");
                        break;
                }

                // Ids appear in the order the chip service lists them for the family.
                foreach (NyOtpId otpId in pair.Value)
                {
                    items.Add(EnumUtils.GetString(otpId));
                }

                icBodyList.AddRange(items);
            }

            return icBodyList;
        }
        #endregion

        #endregion
    }
}
