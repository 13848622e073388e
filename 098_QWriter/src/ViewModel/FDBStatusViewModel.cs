/*
 * Shows the progress of one device download on screen through status texts, colors, progress bars
 * and IC/SPI role flags bound by the view. The constructor subscribes to the bin file service and
 * the writer service. A start event runs StartDownload, which picks the program type, resets the
 * screen and hooks the device's progress event. ProgressValueChanged then moves the erase, write
 * and verify bars as reports arrive. An end event runs FinishDownload, which marks a cancel or
 * failure on the visible stage, unhooks the handler and may query the remaining writes;
 * _downloadType, _firstRound and _device carry state from start to finish.
 */
using System;
using System.Windows.Media;
using GalaSoft.MvvmLight;
using Quaneno.QWriter.Core;
using Quaneno.QWriter.Core.Factory;
using Quaneno.USBClassLibrary;
using Quaneno.QWriter.Actions;
using Quaneno.Core;
using Quaneno.Web.Plugin;
using Q_Writer.Model;

namespace Q_Writer.ViewModel
{
    public class FDBStatusViewModel : ViewModelBase
    {
        private readonly BinFileService _binFileService;

        /// <summary>
        /// Decides in ProgressValueChanged which of DownloadIc and DownloadSpi is lit.
        /// StartDownload overwrites it on every run and falls back to Ic when the device lacks pack
        /// write support.
        /// </summary>
        private DeviceProgramType _downloadType = DeviceProgramType.Ic_Spi;
        /// <summary>
        /// True from StartDownload until a verify report first reaches 100; for Ic_Spi it separates
        /// the IC pass from the SPI pass that follows.
        /// </summary>
        private bool _firstRound;
        /// <summary>
        /// Device whose ProgressValueChanged event StartDownload hooks; FinishDownload unhooks the
        /// handler from it, so it must hold the same instance between the two events.
        /// </summary>
        private IDevice _device;
        private bool _isPackBin;
        private bool _isWritingTime;
        /// <summary>
        /// Text of the remaining write count for the loaded bin file: filled in FinishDownload, and
        /// emptied when a bin file loads or the query fails.
        /// </summary>
        private string _remainWritingTimes;
        private bool _enableOtpData = true;
        private bool _enableSpiData = true;
        private bool _supportErase = true;
        /// <summary>
        /// While reports arrive, at most one of the three bar flags is true. FinishDownload reads
        /// them in erase, write, verify order to find the stage that a cancel or failure belongs
        /// to.
        /// </summary>
        private bool _eraseBarVisible;
        private bool _writeBarVisible;
        private bool _verifyBarVisible;
        private int _downloadProgressValue;
        private int _eraseProgressValue;
        private int _writeProgressValue;
        private int _verifyProgressValue;
        private string _downloadFlashTypeStatus;
        private string _eraseStatus;
        private string _writeStatus;
        private string _verifyStatus;
        private bool _downloading;
        private bool _downloadIc;
        private bool _downloadSpi;
        /// <summary>
        /// White is the neutral color: ClearStatus resets all four brushes to it, and
        /// FinishDownload turns the failed stage red.
        /// </summary>
        private Brush _downloadColor = Brushes.White;
        private Brush _eraseColor = Brushes.White;
        private Brush _writeColor = Brushes.White;
        private Brush _verifyColor = Brushes.White;

        /// <summary>
        /// Changing the active device wipes the screen, while the start and end events of a device
        /// run drive the download display from StartDownload to FinishDownload.
        /// </summary>
        public FDBStatusViewModel(WriterService writerService, BinFileService binFileService)
        {
            this._binFileService = binFileService;

            this._binFileService.ChangeBinFileEvent += BinFileServiceOnChangeBinFileEvent;
            this._binFileService.FdbDeviceActionChangeEvent += BinFileServiceOnFdbDeviceActionChangeEvent;
            writerService.ActiveDeviceChangeEvent += (sender, device) => this.ClearAllScreen();
            writerService.FdbDeviceStartExecuteEvent += WriterServiceOnFdbDeviceStartExecuteEvent;
            writerService.FdbDeviceEndExecuteEvent += WriterServiceOnFdbDeviceEndExecuteEvent;
        }

        /// <summary>
        /// Each read builds a new DeviceAction that carries only the two enable flags, with chip
        /// and memory types left at their defaults. Setting it copies just those two flags back and
        /// keeps nothing else from the assigned action.
        /// </summary>
        internal DeviceAction DeviceAction
        {
            get
            {
                return new DeviceAction(default(ChipType), default(ExternalMemoryType))
                {
                    ChipAction = { Enable = this.EnableOtpData },
                    ExternalMemoryAction = { Enable = this.EnableSpiData }
                };
            }
            set
            {
                this.EnableOtpData = value.ChipAction.Enable;
                this.EnableSpiData = value.ExternalMemoryAction.Enable;
            }
        }

        public bool IsPackBin
        {
            get { return this._isPackBin; }
            set
            {
                // Setters in this class return early on an equal value, so bindings get
                // PropertyChanged only on a real change; the Brush setters use Equals for the same
                // purpose.
                if (this._isPackBin == value)
                {
                    return;
                }
                this._isPackBin = value;
                this.RaisePropertyChanged("IsPackBin");
            }
        }

        public bool IsWritingTime
        {
            get { return this._isWritingTime; }
            set
            {
                if (this._isWritingTime == value)
                {
                    return;
                }
                this._isWritingTime = value;
                this.RaisePropertyChanged("IsWritingTime");
            }
        }

        public string RemainWritingTime
        {
            get { return this._remainWritingTimes; }
            set
            {
                if (this._remainWritingTimes == value)
                {
                    return;
                }
                this._remainWritingTimes = value;
                this.RaisePropertyChanged("RemainWritingTime");
            }
        }

        public bool EnableOtpData
        {
            get { return this._enableOtpData; }
            set
            {
                if (this._enableOtpData == value)
                {
                    return;
                }
                this._enableOtpData = value;
                this.RaisePropertyChanged("EnableOtpData");
            }
        }

        public bool EnableSpiData
        {
            get { return this._enableSpiData; }
            set
            {
                if (this._enableSpiData == value)
                {
                    return;
                }
                this._enableSpiData = value;
                this.RaisePropertyChanged("EnableSpiData");
            }
        }


        public bool SupportErase
        {
            get { return this._supportErase; }
            set
            {
                if (this._supportErase == value)
                {
                    return;
                }
                this._supportErase = value;
                this.RaisePropertyChanged("SupportErase");
            }
        }

        public bool EraseBarVisible
        {
            get { return this._eraseBarVisible; }
            set
            {
                if (this._eraseBarVisible == value)
                {
                    return;
                }
                this._eraseBarVisible = value;
                this.RaisePropertyChanged("EraseBarVisible");
            }
        }

        public bool WriteBarVisible
        {
            get { return this._writeBarVisible; }
            set
            {
                if (this._writeBarVisible == value)
                {
                    return;
                }
                this._writeBarVisible = value;
                this.RaisePropertyChanged("WriteBarVisible");
            }
        }

        public bool VerifyBarVisible
        {
            get { return this._verifyBarVisible; }
            set
            {
                if (this._verifyBarVisible == value)
                {
                    return;
                }
                this._verifyBarVisible = value;
                this.RaisePropertyChanged("VerifyBarVisible");
            }
        }

        public int DownloadProgressValue
        {
            get { return this._downloadProgressValue; }
            set
            {
                if (this._downloadProgressValue == value)
                {
                    return;
                }
                this._downloadProgressValue = value;
                this.RaisePropertyChanged("DownloadProgressValue");
            }
        }

        public int EraseProgressValue
        {
            get { return this._eraseProgressValue; }
            set
            {
                if (this._eraseProgressValue == value)
                {
                    return;
                }
                this._eraseProgressValue = value;
                this.RaisePropertyChanged("EraseProgressValue");
            }
        }

        public int WriteProgressValue
        {
            get { return this._writeProgressValue; }
            set
            {
                if (this._writeProgressValue == value)
                {
                    return;
                }
                this._writeProgressValue = value;
                this.RaisePropertyChanged("WriteProgressValue");
            }
        }

        public int VerifyProgressValue
        {
            get { return this._verifyProgressValue; }
            set
            {
                if (this._verifyProgressValue == value)
                {
                    return;
                }
                this._verifyProgressValue = value;
                this.RaisePropertyChanged("VerifyProgressValue");
            }
        }

        public string DownloadFlashTypeStatus
        {
            get { return this._downloadFlashTypeStatus; }
            set
            {
                if (this._downloadFlashTypeStatus == value)
                {
                    return;
                }
                this._downloadFlashTypeStatus = value;
                this.RaisePropertyChanged("DownloadFlashTypeStatus");
            }
        }

        public string EraseStatus
        {
            get { return this._eraseStatus; }
            set
            {
                if (this._eraseStatus == value)
                {
                    return;
                }
                this._eraseStatus = value;
                this.RaisePropertyChanged("EraseStatus");
            }
        }

        public string WriteStatus
        {
            get { return this._writeStatus; }
            set
            {
                if (this._writeStatus == value)
                {
                    return;
                }
                this._writeStatus = value;
                this.RaisePropertyChanged("WriteStatus");
            }
        }

        public string VerifyStatus
        {
            get { return this._verifyStatus; }
            set
            {
                if (this._verifyStatus == value)
                {
                    return;
                }
                this._verifyStatus = value;
                this.RaisePropertyChanged("VerifyStatus");
            }
        }

        public bool Downloading
        {
            get { return this._downloading; }
            set
            {
                if (this._downloading == value)
                {
                    return;
                }
                this._downloading = value;
                this.RaisePropertyChanged("Downloading");
            }
        }

        public bool DownloadIc
        {
            get { return this._downloadIc; }
            set
            {
                if (this._downloadIc == value)
                {
                    return;
                }
                this._downloadIc = value;
                this.RaisePropertyChanged("DownloadIc");
            }
        }

        public bool DownloadSpi
        {
            get { return this._downloadSpi; }
            set
            {
                if (this._downloadSpi == value)
                {
                    return;
                }
                this._downloadSpi = value;
                this.RaisePropertyChanged("DownloadSpi");
            }
        }

        public Brush DownloadColor
        {
            get { return this._downloadColor; }
            set
            {
                if (Equals(this._downloadColor, value))
                {
                    return;
                }
                this._downloadColor = value;
                this.RaisePropertyChanged("DownloadColor");
            }
        }

        public Brush EraseColor
        {
            get { return this._eraseColor; }
            set
            {
                if (Equals(this._eraseColor, value))
                {
                    return;
                }
                this._eraseColor = value;
                this.RaisePropertyChanged("EraseColor");
            }
        }

        public Brush WriteColor
        {
            get { return this._writeColor; }
            set
            {
                if (Equals(this._writeColor, value))
                {
                    return;
                }
                this._writeColor = value;
                this.RaisePropertyChanged("WriteColor");
            }
        }

        public Brush VerifyColor
        {
            get { return this._verifyColor; }
            set
            {
                if (Equals(this._verifyColor, value))
                {
                    return;
                }
                this._verifyColor = value;
                this.RaisePropertyChanged("VerifyColor");
            }
        }

        /// <summary>
        /// Resets texts, colors, bars and both role flags. The progress values are not touched and
        /// change only when the next report arrives.
        /// </summary>
        internal void ClearAllScreen()
        {
            this.ClearStatus();
            this.HiddenProgressBar();
            this.DownloadIc = false;
            this.DownloadSpi = false;
        }

        private void ClearStatus()
        {
            this.DownloadFlashTypeStatus = string.Empty;
            this.EraseStatus = string.Empty;
            this.WriteStatus = string.Empty;
            this.VerifyStatus = string.Empty;
            this.DownloadColor = Brushes.White;
            this.EraseColor = Brushes.White;
            this.WriteColor = Brushes.White;
            this.VerifyColor = Brushes.White;
        }

        private void HiddenProgressBar()
        {
            this.EraseBarVisible = false;
            this.WriteBarVisible = false;
            this.VerifyBarVisible = false;
        }

        /// <summary>
        /// Called by the start event with the program type from the config. SupportErase follows
        /// the device's erase status support. _firstRound is set before the screen is cleared, so
        /// every run begins in the IC pass.
        /// </summary>
        private void StartDownload(IDevice device, DeviceProgramType downloadType)
        {
            var writerDevice = DeviceFactory.GetDevice(device);

            this.SupportErase = writerDevice.SupportFdbEraseStatus;
            // Example: the config says Ic_Spi but SupportFdbPackWrite is false, so _downloadType
            // becomes Ic, every report sets DownloadIc, and the display never switches to SPI.
            this._downloadType = writerDevice.SupportFdbPackWrite ? downloadType : DeviceProgramType.Ic;
            _firstRound = true;

            this.ClearAllScreen();

            // Downloading and the progress hook happen only when a device is given; with null,
            // _device keeps its previous value.
            if (device != null)
            {
                this._device = device;
                this.Downloading = true;
                // Each start adds one subscription and each finish removes one, so start and end
                // events must come in pairs for the handler to run once per report.
                this._device.ProgressValueChanged += ProgressValueChanged;
            }
        }

        /// <summary>
        /// Runs on the end event. On success only the teardown runs, which leaves the texts from
        /// the last reports in place. On failure, the first visible bar, checked in erase, write,
        /// verify order, names the stage. A cancel appends the cancel message under that stage's
        /// current text; any other failure turns the stage red, replaces its text and shows the
        /// device message.
        /// </summary>
        private void FinishDownload(ActionResult result)
        {
            if (!result.Success)
            {
                if (result.Cancel)
                {
                    // If a verify report of 100 has already hidden the verify bar, no stage
                    // matches, and a cancel leaves every text as it is.
                    if (this.EraseBarVisible)
                    {
                        this.EraseStatus = this.EraseStatus + Environment.NewLine + MessageTable.SessionCancel;
                    }
                    else if (this.WriteBarVisible)
                    {
                        this.WriteStatus = this.WriteStatus + Environment.NewLine + MessageTable.SessionCancel;
                    }
                    else if (this.VerifyBarVisible)
                    {
                        this.VerifyStatus = this.VerifyStatus + Environment.NewLine + MessageTable.SessionCancel;
                    }
                }
                else
                {
                    if (this.EraseBarVisible)
                    {
                        this.EraseColor = Brushes.Red;
                        this.EraseStatus = MessageTable.EraseFailed;
                    }
                    else if (this.WriteBarVisible)
                    {
                        this.WriteColor = Brushes.Red;
                        this.WriteStatus = MessageTable.WriteFailed;
                    }
                    else if (this.VerifyBarVisible)
                    {
                        this.VerifyColor = Brushes.Red;
                        this.VerifyStatus = MessageTable.VerifyFailed;
                    }
                    // The error box appears for every non-cancel failure, even when no bar is
                    // visible.
                    MessageBoxService.ShowError(result.DeviceMessage);
                }
            }

            // The null check covers an end event that arrives before any start with a device.
            if (this._device != null)
            {
                this._device.ProgressValueChanged -= ProgressValueChanged;
            }
            this.HiddenProgressBar();
            this.Downloading = false;
            this.DownloadIc = false;
            this.DownloadSpi = false;

            // Remaining writes are queried after every run, whatever its result, but only when the
            // loaded bin file supports showing them.
            if (this._binFileService.BinFile.SupportFdbShowRemainWritingTimes)
            {
                try
                {
                    var requestWriteTimesDialogResult = new WritingTimeAction().GetWritingTimesInfo(this._binFileService.BinFile.FileId, false);
                    // The count is written first. A result with Success false then clears it and
                    // shows its error text; any exception clears it and shows a generic error.
                    this.RemainWritingTime = requestWriteTimesDialogResult.RemainingDownloadTimes.ToString();
                    if (!requestWriteTimesDialogResult.Success)
                    {
                        this.RemainWritingTime = string.Empty;
                        MessageBoxService.ShowError(requestWriteTimesDialogResult.ErrorMessage);
                    }
                }
                catch (Exception)
                {
                    this.RemainWritingTime = string.Empty;
                    MessageBoxService.ShowError(MessageTable.SETERROR);
                }
            }
        }

        /// <summary>
        /// Handles each progress report. Values outside 0 to 100 are dropped before anything
        /// changes. It first sets the IC/SPI role flags from _downloadType, then shows the bar for
        /// the reported stage and hides the other two.
        /// </summary>
        private void ProgressValueChanged(ProgressEventArgs e)
        {
            var status = e.Status;
            var statusValue = e.StatusValue;

            if (statusValue < 0 || statusValue > 100)
            {
                return;
            }

            switch (this._downloadType)
            {
                case DeviceProgramType.Ic:
                    this.DownloadIc = true;
                    this.DownloadSpi = false;
                    break;
                case DeviceProgramType.Spi:
                    this.DownloadIc = false;
                    this.DownloadSpi = true;
                    break;
                // For Ic_Spi the flags follow _firstRound: reports before the first completed
                // verify light IC, and later reports light SPI.
                case DeviceProgramType.Ic_Spi:
                    if (_firstRound)
                    {
                        this.DownloadIc = true;
                        this.DownloadSpi = false;
                    }
                    else
                    {
                        this.DownloadIc = false;
                        this.DownloadSpi = true;
                    }
                    break;
            }

            switch (status)
            {
                case DownloadStatus.Erase:
                    this.EraseBarVisible = true;
                    this.WriteBarVisible = false;
                    this.VerifyBarVisible = false;
                    this.EraseProgressValue = statusValue;
                    this.EraseStatus = MessageTable.Erasing;
                    // A report of exactly 100 replaces the in-progress text with the done text;
                    // lower values keep the in-progress text.
                    if (statusValue == 100)
                    {
                        this.EraseStatus = MessageTable.EraseOk;
                    }
                    break;
                case DownloadStatus.Write:
                    this.EraseBarVisible = false;
                    this.WriteBarVisible = true;
                    this.VerifyBarVisible = false;
                    this.WriteProgressValue = statusValue;
                    this.WriteStatus = MessageTable.Writing;
                    if (statusValue == 100)
                    {
                        this.WriteStatus = MessageTable.WriteOk;
                    }
                    break;
                case DownloadStatus.Verify:
                    this.EraseBarVisible = false;
                    this.WriteBarVisible = false;
                    this.VerifyBarVisible = true;
                    this.VerifyProgressValue = statusValue;
                    this.VerifyStatus = MessageTable.Verifying;
                    if (statusValue == 100)
                    {
                        this.VerifyStatus = MessageTable.VerifyOk;
                        // Hiding the bar here means FinishDownload finds no visible stage if a
                        // failure or cancel comes after a completed verify.
                        this.VerifyBarVisible = false;

                        // Example with Ic_Spi: the IC verify reaches 100, so texts and colors are
                        // cleared and _firstRound goes false. The next SPI erase report then sets
                        // DownloadSpi true and starts fresh texts.
                        if (_downloadType == DeviceProgramType.Ic_Spi && _firstRound)
                        {
                            ClearStatus();
                        }

                        // Cleared for every program type, but only Ic_Spi reads it afterwards.
                        _firstRound = false;
                    }
                    break;
            }
        }

        private void BinFileServiceOnFdbDeviceActionChangeEvent()
        {
            // Hands the bin file service the current enable flags packed as a DeviceAction.
            this._binFileService.SetDeviceAction(this.DeviceAction);
        }

        private void WriterServiceOnFdbDeviceStartExecuteEvent(IDevice device)
        {
            // The program type is read from the service's config at the moment the run starts.
            this.StartDownload(device, this._binFileService.Config.DeviceAction.DeviceProgramType);
        }

        private void WriterServiceOnFdbDeviceEndExecuteEvent(ActionResult actionResult)
        {
            this.FinishDownload(actionResult);
        }

        /// <summary>
        /// The screen is cleared on every bin file change. Only a successful load (binFileResult
        /// true) copies the config's enable flags and the file's pack and remaining-writes support,
        /// and empties the old count.
        /// </summary>
        private void BinFileServiceOnChangeBinFileEvent(bool binFileResult)
        {
            ClearAllScreen();
            if (binFileResult)
            {
                this.DeviceAction = this._binFileService.Config.DeviceAction;
                this.IsPackBin = this._binFileService.BinFile.IsSpiFlashPackFile;
                this.RemainWritingTime = string.Empty;
                this.IsWritingTime = this._binFileService.BinFile.SupportFdbShowRemainWritingTimes;
            }
        }
    }
}
