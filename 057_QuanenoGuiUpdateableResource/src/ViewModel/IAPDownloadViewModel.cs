/*
 * Drives a WPF window that loads a payload from a .bin or .udr file and writes it to a device over
 * a serial port; it also sends voice demo commands over the same port. Opening a file parses it
 * into FileData, two checksums and a memory type, and attaches a file system watcher whose events
 * only record the path. That recorded change is handled later, when the window is activated, by
 * offering to reload. Writing runs on a BackgroundWorker that tests the port, downloads through
 * DownloadService and maps progress onto the bar. Every user message comes from
 * MessageResourceDictionary, which the Language setter loads, so the constructor sets the language
 * before any command can run.
 */
using Microsoft.Win32;
using Quaneno.Bin.UpdateableResource.Build.Result;
using Quaneno.Bin.UpdateableResource.Download.Config;
using Quaneno.Bin.UpdateableResource.Download.Data;
using Quaneno.Bin.UpdateableResource.Download.Information;
using Quaneno.Bin.UpdateableResource.Download.Result;
using Quaneno.Bin.UpdateableResource.Enum;
using Quaneno.Bin.UpdateableResource.Service;
using Quaneno.Core;
using Quaneno.Gui.UpdateableResource.Data.DialogInfo;
using Quaneno.Gui.UpdateableResource.Enum;
using LanguageType = Quaneno.Gui.UpdateableResource.Enum.LanguageType;
using Quaneno.Gui.UpdateableResource.Model.Download;
using Quaneno.Gui.UpdateableResource.Service;
using Quaneno.Gui.UpdateableResource.Utils;
using Quaneno.Gui.Wpf.Core.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

namespace Quaneno.Gui.UpdateableResource.ViewModel
{
    /// <summary>
    /// Builds on MvvmLight's ViewModelBase; the argument-less RaisePropertyChanged calls in the
    /// setters below take the name of the calling property.
    /// </summary>
    public class IAPDownloadViewModel : ViewModelBase
    {        
        /// <summary>
        /// WMI event query. In Win32_DeviceChangeEvent, EventType 2 is device arrival and 3 is
        /// device removal, so plugging or unplugging a device triggers a refresh of the port list.
        /// </summary>
        private const string UsbConnectionDetection = "SELECT * FROM Win32_DeviceChangeEvent WHERE EventType = 2 or EventType = 3";
        /// <summary>
        /// Pack URI of the language resource folder, passed to GetResourceDictionary together with
        /// a file-name head.
        /// </summary>
        public string LanguageFileDir { get; } = "/Quaneno.Gui.UpdateableResource;component/Language";
        public IAPDownloadViewModel()
        {
            Initialize();                              
        }

        /// <summary>
        /// Takes a culture name string, converts it with WpfLanguageService.ConvertLanguage and
        /// assigns it through the Language setter, so the cultures and the messages change
        /// together.
        /// </summary>
        public void SetLanguage(string value)
        {
            var LanguageType = WpfLanguageService.ConvertLanguage(value);
            Language = LanguageType;
        }


        #region binding element                
        /// <summary>
        /// Built at field initialization, so InitalzeDeviceWatcher finds it non-null and only
        /// subscribes to it and starts it. Close stops it and drops the reference.
        /// </summary>
        private ManagementEventWatcher DeviceChangeWatcher { get; set; } = new ManagementEventWatcher(new WqlEventQuery(UsbConnectionDetection));
        /// <summary>
        /// Source of every IAPUiM message key used below. It is replaced on each language change
        /// and raises no change notification of its own.
        /// </summary>
        public ResourceDictionary MessageResourceDictionary  { get; set; }
        private DialogService DialogService { get; set; } = new DialogService();
        private WpfLanguageService LanguageService { get; } = new WpfLanguageService();
        private LanguageType _language;
        /// <summary>
        /// Switches the calling thread's culture and UI culture to the chosen language, then
        /// reloads MessageResourceDictionary from the files with the NYIAPUIMessage head.
        /// WriteClick repeats the culture step on its worker thread.
        /// </summary>
        public LanguageType Language  
        {
            get => _language;
            set 
            {
                _language = value;
                Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(WpfLanguageService.ConvertLanguage(Language));
                Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(WpfLanguageService.ConvertLanguage(Language));
                MessageResourceDictionary = LanguageService.GetResourceDictionary(value, LanguageFileDir, UIMessageLanguageHead);
                RaisePropertyChanged(); 
            }            
        }
        public string UILanguageHead { get;  } = "NYIAPUI";

        private string UIMessageLanguageHead { get; } = "NYIAPUIMessage";
        public DownloadMessageViewModel MessageViewModel
        {
            get => _messageViewModel;
            set
            {
                _messageViewModel = value;
                RaisePropertyChanged();
            }
        }
        private DownloadMessageViewModel _messageViewModel = new DownloadMessageViewModel();
        /// <summary>
        /// Holds the selected port and serial options; GetSerialPortSetting reads them each time a
        /// port is needed.
        /// </summary>
        public DeviceConnectionModel ConnectionModel
        {
            get => _connectionModel;
            set
            {
                _connectionModel = value;
                RaisePropertyChanged();
            }
        }
        private DeviceConnectionModel _connectionModel = new DeviceConnectionModel();    

        public List<InterfaceType> InterfaceList
        {
            get => _interfaceList;
            set
            {
                _interfaceList = value;
                RaisePropertyChanged();
            }
        }
        private List<InterfaceType> _interfaceList;   
        public bool? DialogResult
        {
            get => _dialogResult;
            set
            {
                _dialogResult = value;
                RaisePropertyChanged();
            }
        }
        private bool? _dialogResult;
        /// <summary>
        /// Also notifies IsWriteBtn, which depends on this flag.
        /// </summary>
        public bool IsWritting
        {
            get => _isWritting;
            set
            {
                _isWritting = value;
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(IsWriteBtn));
            }
        }
        private bool _isWritting;
        /// <summary>
        /// True while no file is loaded or a write is running. Both FilePath and IsWritting raise
        /// its change so that bindings re-evaluate.
        /// </summary>
        public bool IsWriteBtn => string.IsNullOrEmpty(FilePath) || IsWritting;
        public string TitleName
        {
            get => _titleName;
            set
            {
                _titleName = value;
                RaisePropertyChanged();
            }
        }
        private string _titleName = "IAP Downloader";



        /// <summary>
        /// Always true; the IsEnableAbout setter still raises a change for it.
        /// </summary>
        public bool IsEnableHelp
        {
            get => true;
        }

        /// <summary>
        /// Re-entrancy guard for CheckFileWatcherReload. The message boxes shown during a reload
        /// can reactivate the window and raise ActivatedCommand again.
        /// </summary>
        private bool _reloadFileChecking;
        public bool IsEnableAbout
        {
            get => _isEnableAbout;
            set
            {
                _isEnableAbout = value;
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(IsEnableHelp));

            }
        }
        private bool _isEnableAbout;


        public List<string> PortNameList
        {
            get => _portNameList;
            set
            {
                _portNameList = value;
                RaisePropertyChanged();
            }
        }
        private List<string> _portNameList;

        public List<int> BaudRateList
        {
            get => _baudRateList;
            set
            {
                _baudRateList = value;
                RaisePropertyChanged();
            }
        }
        private List<int> _baudRateList;

        public List<Parity> ParityList
        {
            get => _parityList;
            set
            {
                _parityList = value;
                RaisePropertyChanged();
            }
        }
        private List<Parity> _parityList;

        public List<int> DataBitsList
        {
            get => _dataBitsList;
            set
            {
                _dataBitsList = value;
                RaisePropertyChanged();
            }
        }
        private List<int> _dataBitsList;

        public List<StopBits> StopBitsList
        {
            get => _stopBitsList;
            set
            {
                _stopBitsList = value;
                RaisePropertyChanged();
            }
        }
        private List<StopBits> _stopBitsList;

        /// <summary>
        /// Upper bound for PlayVoiceIndex. 3000 also fits in the Int16 that VoicePlayClick sends.
        /// </summary>
        public int PlayVoiceIndexMax => 3000;
        /// <summary>
        /// Values below 0 or above 3000 are dropped silently: the field keeps its old value and no
        /// change is raised.
        /// </summary>
        public int PlayVoiceIndex
        {
            get => _playVoiceIndex;
            set 
            {
                if (value > PlayVoiceIndexMax || value < 0)
                {
                    return;
                }
                _playVoiceIndex = value;
            RaisePropertyChanged();
            }
        }
        private int _playVoiceIndex;
        /// <summary>
        /// Accepts 0 to 7, which VoiceVolumeClick sends as one byte. Other values are ignored
        /// without notification. The starting value is 3.
        /// </summary>
        public int VoiceVolume
        {
            get => _voiceVolume;
            set
            {
                if (value > 7 || value < 0)
                {
                    return;
                }
                _voiceVolume = value;
                RaisePropertyChanged();
            }
        }
        private int _voiceVolume = 3;

        /// <summary>
        /// Path of the loaded file, or null when nothing is loaded. Watcher paths are compared with
        /// it case-insensitively.
        /// </summary>
        public string FilePath
        {
            get => _filePath;
            set
            {
                _filePath = value;
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(IsWriteBtn));
            }
        }
        private string _filePath;
        /// <summary>
        /// Additive checksum of the whole file on disk, from FileUtility.GetChecksum, not of the
        /// extracted payload.
        /// </summary>
        public uint? FileChecksum
        {
            get => _fileChecksum;
            set
            {
                _fileChecksum = value;
                RaisePropertyChanged();
            }
        }
        private uint? _fileChecksum;
        /// <summary>
        /// Length of FileData, which is the extracted payload, not the size of the file.
        /// </summary>
        public long? FileDataSize
        {
            get => _fileDataSize;
            set
            {
                _fileDataSize = value;
                RaisePropertyChanged();
            }
        }
        private long? _fileDataSize;
        /// <summary>
        /// Checksum stored in the file itself: parsed from a hex string for .bin files and read
        /// from the transfer info for .udr files.
        /// </summary>
        public uint? ProgramChecksum
        {
            get => _programChecksum;
            set
            {
                _programChecksum = value;
                RaisePropertyChanged();
            }
        }
        private uint? _programChecksum;
        /// <summary>
        /// Picks the target memory in WriteClick: SPIFlash after a .bin open, EmbeddedFlash after a
        /// .udr open, and UnKnow after ClearFile.
        /// </summary>
        public IAPMemoryType Memory
        {
            get => _memory;
            set
            {
                _memory = value;
                RaisePropertyChanged();
            }
        }
        private IAPMemoryType _memory = IAPMemoryType.UnKnow;
        /// <summary>
        /// Payload that WriteClick sends. OpenSPIFile or OpenUdrFile sets it, and ClearFile sets it
        /// to null.
        /// </summary>
        private byte[] FileData { get; set; }

        private FileSystemWatcher IAPFileWatcher { get; set; }
        /// <summary>
        /// Path recorded by FileWatcher_Changed on a watcher thread and consumed by CheckFileReload
        /// on activation. A non-empty value means a change is pending, and further events are
        /// ignored until it is handled.
        /// </summary>
        private string FileWatcherChange { get; set; }

        public int ProgressBarValue
        {
            get => _progressBarValue;
            set
            {
                _progressBarValue = value;
                RaisePropertyChanged();
            }
        }
        private int _progressBarValue;
        /// <summary>
        /// Cancellation source of the running write. It is null when idle, so CancelClick and Close
        /// do nothing then.
        /// </summary>
        private CancellationTokenSource CancellationToken { get; set; }

        #endregion

        #region binding command

        /// <summary>
        /// Each command is created on first access and cached in its backing field.
        /// </summary>
        public ICommand OpenFileCommand => _openFileCommand ?? (_openFileCommand = new RelayCommand(OpenFileClick));
        private RelayCommand _openFileCommand;
        public ICommand WriteCommand => _writeCommand ?? (_writeCommand = new RelayCommand(WriteClick));
        private RelayCommand _writeCommand;


        public ICommand CancelCommand => _cancelCommand ?? (_cancelCommand = new RelayCommand(CancelClick));
        private RelayCommand _cancelCommand;


        public ICommand ClosingCommand => _closingCommand ?? (_closingCommand = new RelayCommand<CancelEventArgs>(ClosingEvent));
        private RelayCommand<CancelEventArgs> _closingCommand;

        public ICommand ActivatedCommand => _activatedCommand ?? (_activatedCommand = new RelayCommand<EventArgs>(ActivatedEvent));
        private RelayCommand<EventArgs> _activatedCommand;



        public ICommand AboutCommand => _aboutCommand ?? (_aboutCommand = new RelayCommand(AboutFunction));
        private RelayCommand _aboutCommand;
        public ICommand ExitCommand => _exitCommand ?? (_exitCommand = new RelayCommand(ExitFunction));
        private RelayCommand _exitCommand;

        public ICommand ApplyLanguageCommand => _applyLanguageCommand ?? (_applyLanguageCommand = new RelayCommand<LanguageType>(LanguageFunction));
        private RelayCommand<LanguageType> _applyLanguageCommand;

        public ICommand PortDropDownOpened => _portDropDownOpened ?? (_portDropDownOpened = new RelayCommand<EventArgs>(PortDropDownOpenedFunction));
        private RelayCommand<EventArgs> _portDropDownOpened;

        public ICommand VoicePlayCommand => _voicePlayCommand ?? (_voicePlayCommand = new RelayCommand(VoicePlayClick));
        private RelayCommand _voicePlayCommand;

        public ICommand VoiceStopCommand => _voiceStopCommand ?? (_voiceStopCommand = new RelayCommand(VoiceStopClick));
        private RelayCommand _voiceStopCommand;

        public ICommand VoiceRepeatCommand => _voiceRepeatCommand ?? (_voiceRepeatCommand = new RelayCommand(VoiceRepeatClick));
        private RelayCommand _voiceRepeatCommand;

        public ICommand VoiceVolumeCommand => _voiceVolumeCommand ?? (_voiceVolumeCommand = new RelayCommand(VoiceVolumeClick));
        private RelayCommand _voiceVolumeCommand;

        public ICommand VoiceNextCommand => _voiceNextCommand ?? (_voiceNextCommand = new RelayCommand(VoiceNextClick));
        private RelayCommand _voiceNextCommand;

        public ICommand VoicePreviousCommand => _voicePreviousCommand ?? (_voicePreviousCommand = new RelayCommand(VoicePreviousClick));
        private RelayCommand _voicePreviousCommand;

        private void LanguageFunction(LanguageType e)
        {
            Language = e;
        }
        private void ExitFunction()
        {
            DialogResult = true;
        }
        public void AboutEnable(bool isEnable)
        {
            IsEnableAbout = isEnable;
        }
        private void AboutFunction()
        {
            DialogService?.ShowAboutDialog(this);
        }
        /// <summary>
        /// File changes seen in the background are acted on only here, so the reload prompts appear
        /// when the user returns to the window.
        /// </summary>
        private void ActivatedEvent(EventArgs e)
        {
            CheckFileWatcherReload();
        }

        /// <summary>
        /// Sets the guard around CheckFileReload, so a nested call made during its prompts returns
        /// at once.
        /// </summary>
        private void CheckFileWatcherReload()
        {
            if (_reloadFileChecking)
            {
                return;
            }
            _reloadFileChecking = true;
            CheckFileReload();
            _reloadFileChecking = false;
        }

        /// <summary>
        /// Takes the pending path and clears it before any prompt, so each recorded change is
        /// handled once. A change for a path other than the loaded one, for example after the user
        /// opened another file, is dropped. If the file still exists, the user is told and, on OK,
        /// the file is parsed again; if that fails, the loaded file is cleared and the error is
        /// shown. If the file is gone, after a delete or a rename away, the loaded file is cleared
        /// and the loss is reported.
        /// </summary>
        private void CheckFileReload()
        {
            string changeFilePath = FileWatcherChange;
            string originalFilePath = FilePath;
            if (string.IsNullOrEmpty(FileWatcherChange))
            {
                return;
            }
            var dialogService = DialogService;
            FileWatcherChange = null;
            if (!string.Equals(originalFilePath, changeFilePath, StringComparison.CurrentCultureIgnoreCase))
            {
                return;
            }
            ClearMessage();

            if (File.Exists(changeFilePath))
            {
                var message = MessageResourceDictionary["IAPUiM0004"].ToString();
                var caption = MessageResourceDictionary["IAPUiM0002"].ToString();
                string content = string.Format(message, changeFilePath);
                if(dialogService.ShowMessageBox(this, content, 
                    caption, MessageBoxButton.OK, MessageBoxImage.Question)  != MessageBoxResult.OK)
                {
                    return;
                }
                string errorMessage = string.Empty;

                // ReloadFile reports its error text through the callback rather than through the
                // return value.
                if (!ReloadFile((m)=>
                    {
                        errorMessage = m;
                    },changeFilePath))
                {
                    ClearFile();
                    var captionError = MessageResourceDictionary["IAPUiM0001"].ToString();
                    dialogService.ShowMessageBox(this, errorMessage, captionError, MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }
            }
            else
            {
                ClearFile();
                var messageNotExit = MessageResourceDictionary["IAPUiM0007"].ToString();
                var captionError = MessageResourceDictionary["IAPUiM0001"].ToString();
                var contentError = string.Format(messageNotExit, changeFilePath);
                dialogService.ShowMessageBox(this, contentError, captionError, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
         
        }

        /// <summary>
        /// Offers a combined filter first, then .udr and .bin on their own; only the first selected
        /// path is used.
        /// </summary>
        private void OpenFileClick()
        {
            string otherFilter = "UDR / SPI Bin File (*.udr;*.bin)|*.udr;*.bin|";
            string udrFilter = "UDR File (*.udr)|*.udr|";
            string binFilter = "SPI Bin File (*.bin)|*.bin";

            var openFileInfo = new OpenFileInfo()
            {
                Filter = otherFilter + udrFilter + binFilter,
                Title = "Open UDR File",
                MultiSelect = false,
                RestoreDirectory = true
            };

            if (!DialogService.OpenFileDialog(this, openFileInfo, out var path))
            {
                return;
            }
            var newPath = path[0];
            OpenFile(newPath);
        }

        /// <summary>
        /// Opens a path directly. On failure, the error text from the callback is shown in a box
        /// and no new watcher is attached. On success, AddFileWatch replaces the watcher with one
        /// on the new path.
        /// </summary>
        public void OpenFile(string newPath)
        {
            if (string.IsNullOrEmpty(newPath))
            {
                return;
            }
            ClearMessage();
            var dialogService = DialogService;
          
            string message = string.Empty;
            if (!OpenBinaryFile((m) =>
            {
                message = m;
            }, newPath))
            {
                var captionError = MessageResourceDictionary["IAPUiM0001"].ToString();
                dialogService.ShowMessageBox(this, message, captionError, MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            AddFileWatch(newPath);
        }

        /// <summary>
        /// Runs Close when the window closes. The event args are not used, so closing is never
        /// cancelled here.
        /// </summary>
        private void ClosingEvent(CancelEventArgs e)
        {
            Close();
        }

        private void PortDropDownOpenedFunction(EventArgs e)
        {
        }
        /// <summary>
        /// Command 1 packet: the prefix from GetDemoCommandData, then the voice index as a 16-bit
        /// value in BitConverter's host order. For example, index 258 adds 0x02 0x01 on a
        /// little-endian host.
        /// </summary>
        private void VoicePlayClick()
        {
            ClearMessage();
            const int cmdType = 1;
            byte[] data = new DownloadService().GetDemoCommandData(cmdType);
            byte[] playVoiceIndex = BitConverter.GetBytes(Convert.ToInt16(PlayVoiceIndex));
            var sendData = new List<byte>();
            sendData.AddRange(data);
            sendData.AddRange(playVoiceIndex);
            DemoCommand(sendData.ToArray(), cmdType);
        }

        /// <summary>
        /// Command 2 packet: the prefix, then the volume (0 to 7) as one byte.
        /// </summary>
        private void VoiceVolumeClick()
        {
            ClearMessage();
            const int cmdType = 2;
            byte[] data = new DownloadService().GetDemoCommandData(cmdType);
            byte volumn = Convert.ToByte(VoiceVolume);
            var sendData = new List<byte>();
            sendData.AddRange(data);
            sendData.Add(volumn);
            DemoCommand(sendData.ToArray(), cmdType);
        }
        /// <summary>
        /// Command 3 sends only the prefix; VoicePreviousClick, VoiceRepeatClick and VoiceStopClick
        /// do the same with 4, 5 and 6.
        /// </summary>
        private void VoiceNextClick()
        {
            ClearMessage();
            const int cmdType = 3;
            byte[] data = new DownloadService().GetDemoCommandData(cmdType);
            var sendData = new List<byte>();
            sendData.AddRange(data);
            DemoCommand(sendData.ToArray(), cmdType);
        }

        private void VoicePreviousClick()
        {
            ClearMessage();
            const int cmdType = 4;
            byte[] data = new DownloadService().GetDemoCommandData(cmdType);
            var sendData = new List<byte>();
            sendData.AddRange(data);
            DemoCommand(sendData.ToArray(), cmdType);
        }

        private void VoiceRepeatClick()
        {
            ClearMessage();
            const int cmdType = 5;
            byte[] data = new DownloadService().GetDemoCommandData(cmdType);
            var sendData = new List<byte>();
            sendData.AddRange(data);
            DemoCommand(sendData.ToArray(), cmdType);
        }

        private void VoiceStopClick()
        {
            ClearMessage();
            const int cmdType = 6;
            byte[] data = new DownloadService().GetDemoCommandData(cmdType);
            var sendData = new List<byte>();
            sendData.AddRange(data);
            DemoCommand(sendData.ToArray(), cmdType);
        }

        /// <summary>
        /// Signals the source whose token was passed to Download. Does nothing while no write runs.
        /// </summary>
        private void CancelClick()
        {
            CancellationToken?.Cancel();
        }

        /// <summary>
        /// Ignored while a write runs. The payload is copied into a list and the memory type is
        /// mapped before the worker starts, so the worker reads neither FileData nor Memory. A new
        /// CancellationTokenSource is made for each write and disposed in the completion handler.
        /// </summary>
        private void WriteClick()
        {
            if (IsWritting)
            {
                return;
            }
            var data = FileData.ToList();
            // Only SPIFlash maps to the SPI target; every other value maps to embedded flash.
            var memory = Memory == IAPMemoryType.SPIFlash ? MemoryType.SPIFlash : MemoryType.EmbeddedFlash;
            var iapInfo = new IAPDownloadInfo()
            {
                MemoryType = memory,
                Data = data,
            };
            IsWritting = true;
            ClearMessage();

            BackgroundWorker writeBackgroundWorker = new BackgroundWorker()
            {
                WorkerReportsProgress = true,
            };

            CancellationToken = new CancellationTokenSource();

            // Runs off the UI thread, so it first sets this thread's cultures from Language, then
            // tests the port before downloading. The result is the port test result, the download
            // result or an exception message string, and the completion handler tells them apart
            // by type.
            writeBackgroundWorker.DoWork += delegate (object s, DoWorkEventArgs e)
            {               

                Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(
                    LanguageService.ConverterLanguageString(Language));

                Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(
                    LanguageService.ConverterLanguageString(Language));

                var info = e.Argument as IAPDownloadInfo;
                try
                {
                    // Resets the bar to 0 at the start of a write.
                    writeBackgroundWorker.ReportProgress(0);
                    var connection = ConnectionModel;
                    var serialPortSetting = GetSerialPortSetting(connection);
                    var testResult = new DownloadService().SerialPortTest(serialPortSetting);
                    if (testResult.ResultType != ResultType.Success)
                    {
                        e.Result = testResult;
                        return;
                    }
                    //writting
                    string memoryType = Quaneno.Bin.UpdateableResource.Utils.EnumHelp.GetString(memory);
                    string message = string.Format(MessageResourceDictionary["IAPUiM0008"].ToString(), memoryType);
                    // -1 is a marker: ProgressChanged shows UserState as a message instead of
                    // moving the bar.
                    writeBackgroundWorker.ReportProgress(-1, message);
                    var result = Download((i) =>
                    {
                        // Maps the download fraction i, from 0 to 1, onto 20 to 100 percent. For
                        // example, i = 0.5 gives 20 + round(0.5 × 0.8 × 100) = 60, and i = 1 gives
                        // 100.
                        const int programProgress = 20;
                        const double transferProgress = 0.8;
                        int progress = programProgress + (int)Math.Round(i * transferProgress * 100d);
                        writeBackgroundWorker.ReportProgress(progress);
                    }, serialPortSetting, info, CancellationToken);

                    e.Result = result;
                }
                catch (Exception ex)
                {
                    e.Result = ex.Message;
                }
            };

            // Raised on the UI thread, because RunWorkerAsync is called from it.
            writeBackgroundWorker.ProgressChanged += delegate (object s, ProgressChangedEventArgs e)
            {
                if (e.ProgressPercentage < 0)
                {
                    SetMessage(e.UserState as string);
                    return;
                }
                ProgressBarValue = e.ProgressPercentage;
            };

            // Cleans up first so that a new write can start, then shows the outcome. Success sets
            // the bar to 100 and shows the done message; any failure resets the bar to 0 and shows
            // the result's own message.
            writeBackgroundWorker.RunWorkerCompleted += delegate (object s, RunWorkerCompletedEventArgs e)
            {
                writeBackgroundWorker?.Dispose();
                CancellationToken?.Dispose();
                CancellationToken = null;
                IsWritting = false;
                var resultBuildResult = e.Result as IBuildResult;
                if (resultBuildResult != null)
                {
                    if (resultBuildResult.ResultType == ResultType.Success)
                    {
                        ProgressBarValue = 100;
                        string message = MessageResourceDictionary["IAPUiM0009"].ToString();
                        SetMessage(message);
                        return;
                    }

                    ProgressBarValue = 0;
                    SetMessage(resultBuildResult.Message);
                    return;
                }

                var resultDownloadResult = e.Result as IDownloadResult;
                if (resultDownloadResult != null)
                {
                    if (resultDownloadResult.ResultType == ResultType.Success)
                    {
                        ProgressBarValue = 100;
                        string message = MessageResourceDictionary["IAPUiM0009"].ToString();
                        SetMessage(message);
                    }
                    else
                    {
                        ProgressBarValue = 0;
                        MessageViewModel.DownloadMessageChanged(resultDownloadResult.Message);
                    }
                    return;
                }
           
                // An exception caught in DoWork arrives here as its message string.
                string errorMessage = e.Result as string;
                if (errorMessage != null)
                {
                    ProgressBarValue = 0;
                    MessageViewModel.DownloadMessageChanged(errorMessage);
                }
            };
            writeBackgroundWorker.RunWorkerAsync(iapInfo);
        }

        #endregion

        #region function

        /// <summary>
        /// Order: serial options and port names first, then the device watcher that refreshes them,
        /// then the language, which loads MessageResourceDictionary.
        /// </summary>
        private void Initialize()
        {
            InitializeConnection();
            InitalzeDeviceWatcher();
            InitializeLanguage();

        }

        /// <summary>
        /// Starts in the language that matches the current UI culture name.
        /// </summary>
        private void InitializeLanguage()
        {
            var language = WpfLanguageService.ConvertLanguage(Thread.CurrentThread.CurrentUICulture.Name);
            Language = language;
        }

        /// <summary>
        /// EventArrived is raised on a WMI thread, not the UI thread, and rereads the port names on
        /// each arrival or removal.
        /// </summary>
        private void InitalzeDeviceWatcher()
        {
            WqlEventQuery query = new WqlEventQuery(UsbConnectionDetection);
            if (DeviceChangeWatcher == null)
            {
                DeviceChangeWatcher = new ManagementEventWatcher(query);
            }
            DeviceChangeWatcher.EventArrived += new EventArrivedEventHandler(
               (s, e) =>
               {
                   InitializePortName();
               });
            DeviceChangeWatcher?.Start();
        }
        /// <summary>
        /// Each option list has exactly one entry: UART, 1,000,000 baud, no parity, 8 data bits and
        /// one stop bit.
        /// </summary>
        private void InitializeConnection()
        {
            InterfaceList = new List<InterfaceType>() { InterfaceType.UART };
            BaudRateList = new List<int>() { 1000000 };
            ParityList = new List<Parity>() { Parity.None };
            DataBitsList = new List<int>() { 8 };
            StopBitsList = new List<StopBits>()
            {
                 StopBits.One,
            };

            InitializePortName();
        }

        /// <summary>
        /// Sorts the names as strings and preselects the last one, unless the current selection is
        /// still present. Example: COM1, COM10, COM3 sort in that order, so COM3 is chosen when
        /// nothing was selected. Any exception leaves an empty list and no port.
        /// </summary>
        private void InitializePortName()
        {
            try
            {
                var ports = SerialPort.GetPortNames()?.OrderBy(i => i);
                var portList = ports?.ToList();

                string selectPort = portList?.LastOrDefault();
                if (!string.IsNullOrEmpty(ConnectionModel.PortName) 
                    && (portList?.Contains(ConnectionModel.PortName) ?? false))
                {
                    selectPort = ConnectionModel.PortName;
                }
                ConnectionModel.PortName = selectPort ?? string.Empty;
                PortNameList = portList;
            }
            catch (Exception)
            {
                ConnectionModel.PortName = string.Empty;
                PortNameList = new List<string>();
            }

        }
        /// <summary>
        /// Shutdown: signals any running write, stops the WMI watcher, and clears the loaded file
        /// along with its file watcher.
        /// </summary>
        private void Close()
        {
            CancellationToken?.Cancel();
            CancellationToken = null;
            DeviceChangeWatcher?.Stop();
            DeviceChangeWatcher = null;
            ClearFile();
        }
        /// <summary>
        /// Resets every file-related property to its empty state, stops the file watcher and
        /// discards any pending change.
        /// </summary>
        private void ClearFile()
        {
            FilePath = null;
            FileChecksum = null;
            FileDataSize = null;
            ProgramChecksum = null;
            FileData = null;
            DisposeFileSystemWatcher(IAPFileWatcher);          
            IAPFileWatcher = null;
            FileWatcherChange = null;
            Memory = IAPMemoryType.UnKnow;
        }
        
        /// <summary>
        /// Chooses the parser by extension only: ".bin" in any letter case goes to OpenSPIFile, and
        /// every other extension goes to OpenUdrFile.
        /// </summary>
        private bool OpenBinaryFile(Action<string> action, string path)
        {
            var ext = Path.GetExtension(path).ToLower();
            if (ext == ".bin")
            {
                return OpenSPIFile(action, path);
            }
            return OpenUdrFile(action, path);
        }

        /// <summary>
        /// Watches only the loaded file's name inside its folder. Changed, Renamed and Deleted all
        /// go to FileWatcher_Changed, and EnableRaisingEvents starts the watcher immediately.
        /// </summary>
        private FileSystemWatcher CreateFileSystemWatcher(string filePath)
        {
            FileSystemWatcher fileSystemWatcher = new FileSystemWatcher()
            {
                // Watch for changes in LastAccess and LastWrite times, and 
                // the renaming of files or directories.
                NotifyFilter = NotifyFilters.LastAccess
                    | NotifyFilters.LastWrite
                    | NotifyFilters.FileName
                    | NotifyFilters.DirectoryName,

                Path = Path.GetDirectoryName(filePath),

                Filter = Path.GetFileName(filePath),

                EnableRaisingEvents = true
            };

            fileSystemWatcher.Changed += new FileSystemEventHandler(FileWatcher_Changed);
            fileSystemWatcher.Renamed += new RenamedEventHandler(FileWatcher_Changed);
            fileSystemWatcher.Deleted += new FileSystemEventHandler(FileWatcher_Changed);
            return fileSystemWatcher;
        }

        /// <summary>
        /// For a rename, the old full path is returned, so renaming the loaded file away matches
        /// FilePath and ends up cleared like a deletion.
        /// </summary>
        private string GetFileWatcherPath(FileSystemEventArgs fileSystemEventArgs)
        {
            WatcherChangeTypes changeType = fileSystemEventArgs.ChangeType;
            string path = string.Empty;
            if (changeType == WatcherChangeTypes.Renamed)
            {
                path = (fileSystemEventArgs as RenamedEventArgs)?.OldFullPath;
            }
            else
            {
                path = fileSystemEventArgs.FullPath;
            }
            return path;

        }
        /// <summary>
        /// The new watcher is created before the old one is stopped; the property then points at
        /// the new one.
        /// </summary>
        private void AddFileWatch(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
             var iapFileWatcher = CreateFileSystemWatcher(path);
            var oldIapFileWatcher = IAPFileWatcher;
            if (oldIapFileWatcher != null)
            {
                DisposeFileSystemWatcher (oldIapFileWatcher);
            }
            IAPFileWatcher = iapFileWatcher;
        }

        /// <summary>
        /// Raised on a watcher thread. Only the first event for the loaded path is kept until
        /// CheckFileReload consumes it, so the several Changed events of one save collapse into a
        /// single prompt.
        /// </summary>
        private void FileWatcher_Changed(object sender, FileSystemEventArgs e)
        {

            if (!string.IsNullOrEmpty(FileWatcherChange))
            {
                return;
            }
            var changeFilePath = GetFileWatcherPath(e);
            // not setting file path
            if (!string.Equals(FilePath, changeFilePath, StringComparison.CurrentCultureIgnoreCase))
            {
                return;
            }
            FileWatcherChange = changeFilePath;     
        }

        /// <summary>
        /// Stops events and detaches the three handlers, so a retired watcher can no longer record
        /// changes. A null argument does nothing.
        /// </summary>
        private void DisposeFileSystemWatcher(FileSystemWatcher fileWatcher)
        {
            var oldFileSystemWatcher = fileWatcher;
            if (oldFileSystemWatcher == null)
            {
                return;
            }
            oldFileSystemWatcher.EnableRaisingEvents = false;
            oldFileSystemWatcher.Changed -= new FileSystemEventHandler(FileWatcher_Changed);
            oldFileSystemWatcher.Renamed -= new RenamedEventHandler(FileWatcher_Changed);
            oldFileSystemWatcher.Deleted -= new FileSystemEventHandler(FileWatcher_Changed);
        }

        /// <summary>
        /// Parses the file again through OpenBinaryFile; the existing watcher is kept because the
        /// path is unchanged.
        /// </summary>
        private bool ReloadFile(Action<string> action,string path)
        {
            var dialogService = DialogService;
            return OpenBinaryFile(action, path);
        }


        /// <summary>
        /// Accepts a .bin image when it reads correctly, passes the chip check below and yields
        /// RiffUserDefined raw data. Each failure, and any exception, reports IAPUiM0006 with the
        /// path through the callback. The property assignments start only after these checks pass.
        /// FileData is the raw data, while FileChecksum covers the whole file.
        /// </summary>
        private bool OpenSPIFile(Action<string> action, string path)
        {
            
            string newPath = path;
            try
            {
                if (string.IsNullOrEmpty(newPath) )
                {
                    // An empty path reports IAPUiM0005 instead of the parse error.
                    action.Invoke(MessageResourceDictionary["IAPUiM0005"].ToString());
                    return false;
                }
                var spiReadResult = Quaneno.Bin.BinFileManager.Read(newPath);
                if (!spiReadResult.IsReadOk)
                {
                    string message = string.Format(MessageResourceDictionary["IAPUiM0006"].ToString(), newPath);
                    action.Invoke(message);
                    return false;
                }
                // Only SPI images for the Quaneno_PA family and Quaneno_8000 series are
                // accepted.
                if (spiReadResult.BinFile.Chip.ChipFamily != Quaneno.Core.ChipFamily.Quaneno_PA
                    || spiReadResult.BinFile.Chip.ChipSeries != Quaneno.Core.ChipSeries.Quaneno_8000)
                {
                    string message = string.Format(MessageResourceDictionary["IAPUiM0006"].ToString(), newPath);
                    action.Invoke(message);
                    return false;
                }
                var rawdataResult = spiReadResult.BinFile.GetRawData(Quaneno.Bin.Core.RawDataType.RiffUserDefined);
                if (!rawdataResult.Ok)
                {
                    string message = string.Format(MessageResourceDictionary["IAPUiM0006"].ToString(), newPath);
                    action.Invoke(message);
                    return false;
                }

                uint? fileChecksum = FileUtility.GetChecksum(FileUtility.ReadFileData(newPath));
                FilePath = newPath;

                FileData = rawdataResult.Buffer.ToArray();

                // The stored checksum is a hex string; for example, "1A2B" becomes 6699.
                ProgramChecksum =Convert.ToUInt32(spiReadResult.BinFile.Checksum,16);
                FileChecksum = fileChecksum;

                FileDataSize = FileData.Length;
                Memory = IAPMemoryType.SPIFlash;
                return true;
            }
            catch (Exception ex)
            {
                string message = string.Format(MessageResourceDictionary["IAPUiM0006"].ToString(), newPath);
                action.Invoke(message);
                return false ;
            }
                      
        }

        /// <summary>
        /// Reads a .udr file with UdrBinFile and requires its first transfer entry to be the
        /// embedded-flash user-defined type, whose program checksum is then used. Any other layout,
        /// or an exception, reports IAPUiM0006. FileData is the UDR data as read, and Memory
        /// becomes EmbeddedFlash.
        /// </summary>
        private bool OpenUdrFile(Action<string> action, string path)
        {
            string newPath = path;
            try
            {
                if (string.IsNullOrEmpty(newPath))
                {
                    action.Invoke(MessageResourceDictionary["IAPUiM0005"].ToString());
                    return false;
                }
                var udrFile = new Quaneno.Bin.UpdateableResource.File.UDR.UdrBinFile();
                var parseFileResult = udrFile.Read(newPath, null);
                var fileInfo = parseFileResult?.FileInfo as Quaneno.Bin.UpdateableResource.File.UDR.UdrBinFileInfo;
                var transferInfo = fileInfo?.TransferInfoCollection?.FirstOrDefault() as Quaneno.Bin.Core.QuanenoRiffEmbeddedFlashUserDefinedDataTransferInfo;

                if (fileInfo == null || transferInfo == null)
                {
                    string message = string.Format(MessageResourceDictionary["IAPUiM0006"].ToString(), newPath);
                    action.Invoke(message);
                    return false;
                }
                uint? fileChecksum = FileUtility.GetChecksum(path);
                FilePath = newPath;

                FileData = fileInfo.UdrData;

                ProgramChecksum = transferInfo.UserDefinedDataProgramChecksum;
                FileChecksum = fileChecksum;

                FileDataSize = FileData.Length;
                Memory = IAPMemoryType.EmbeddedFlash;
                return true;
            }
            catch (Exception ex)
            {
                string message = string.Format(MessageResourceDictionary["IAPUiM0006"].ToString(), newPath);
                action.Invoke(message);
                return false;
            }

        }
        /// <summary>
        /// Runs synchronously on the worker thread. Missing or empty data returns an error with
        /// IAPUiM0010 without touching the port. Otherwise the service's progress is forwarded to
        /// the callback and its result is returned. Exceptions reach the caller as an error result,
        /// not as a throw.
        /// </summary>
        private IDownloadResult Download(Action<double> progress, SerialPortSetting serialPortSetting, IAPDownloadInfo downloadInfo, CancellationTokenSource cancellationToken)
        {
            try
            {
                if (downloadInfo == null || downloadInfo?.Data == null || downloadInfo?.Data?.Count <= 0)
                {
                    return new DownloadDefaultResult()
                    {
                        ResultType = ResultType.Error,
                        Message = MessageResourceDictionary["IAPUiM0010"].ToString(),
                    };
                }



                _ = ConnectionModel;
                IAPDownloadInfo iapInfo = downloadInfo;
                var config = new IAPSerialPortConfig()
                {
                    SerialPortSetting = serialPortSetting,
                };
               
                var service = new DownloadService();
                // The handler is attached to a new service on each call, so handlers do not pile
                // up across writes.
                service.IAPSerialPortDownloadProgressValueChanged += (o, v) =>
                {
                    progress.Invoke(v);
                };
                return service.IAPDownload(config, iapInfo, cancellationToken);
            }
            catch (Exception ex)
            {
                return new DownloadDefaultResult()
                {
                    ResultType = ResultType.Error,
                    Message = ex.Message,
                };

            }
        }

      
        /// <summary>
        /// Runs on the UI thread and blocks it while the port is tested and the command is sent. A
        /// failed port test shows its message. A successful command shows its label from
        /// DemoCommandTypeToString followed by " : " and the service message. A failed command or
        /// an exception returns false without a message.
        /// </summary>
        private bool DemoCommand(byte[] data, int cmdType)
        {
            try
            {
                string message = string.Empty;
                var connection = ConnectionModel;
                var serialPortSetting = GetSerialPortSetting(connection);
                var service = new DownloadService();
                var testResult = service.SerialPortTest(serialPortSetting);
                if (testResult.ResultType != ResultType.Success)
                {
                    message = testResult.Message;
                    SetMessage(message);
                    return false;
                }
                // Launching demo command           
                var strCmdType = DemoCommandTypeToString(cmdType);
                var result = service.IAPSerialPortDemoCommand(data, cmdType, serialPortSetting);
                message = result.Message;
                if (result.ResultType == ResultType.Success)
                {
                    SetMessage(strCmdType + " : " + message);
                }
                return result.ResultType == ResultType.Success ? true : false;
            }
            catch (Exception ex)
            {
                var message = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Copies the five port settings from the connection model, as they are at call time, into
        /// a new setting object.
        /// </summary>
        private SerialPortSetting GetSerialPortSetting(DeviceConnectionModel connection)
        {
            return new SerialPortSetting()
            {
                PortName = connection.PortName,
                BaudRate = connection.BaudRate,
                Parity = connection.Parity,
                DataBits = connection.DataBits,
                StopBits = connection.StopBits,
            };
        }

        /// <summary>
        /// Maps command numbers 1 to 6 to message keys IAPUiM0024 to IAPUiM0029; any other number
        /// gives an empty label.
        /// </summary>
        private string DemoCommandTypeToString(int cmdType)
        {
            switch (cmdType)
            {
                case 1:
                  
                        return MessageResourceDictionary["IAPUiM0024"].ToString();
                   
                case 2:
                   
                        return MessageResourceDictionary["IAPUiM0025"].ToString();
                   
                case 3:
                   
                        return MessageResourceDictionary["IAPUiM0026"].ToString();
                   
                case 4:
                   
                        return MessageResourceDictionary["IAPUiM0027"].ToString();
                   
                case 5:
                   
                        return MessageResourceDictionary["IAPUiM0028"].ToString();
                   
                case 6:
                   
                        return MessageResourceDictionary["IAPUiM0029"].ToString();
                   
            }
            return string.Empty;
        }
        private void SetMessage(string message)
        {
            MessageViewModel.DownloadMessageChanged(message);
        }

        private void SetMessage(List<string> message)
        {
            MessageViewModel.DownloadMessageChanged(message);
        }
        /// <summary>
        /// Also resets the progress bar, so each new action starts from 0.
        /// </summary>
        private void ClearMessage()
        {
            MessageViewModel.Clear();
            ProgressBarValue = 0;
        }
        #endregion


    }
}
