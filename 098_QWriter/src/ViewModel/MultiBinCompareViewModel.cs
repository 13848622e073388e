/*
 * Searches a list of bin files for the ones that match what is on the connected device, on a
 * BackgroundWorker that starts as soon as the view model is constructed. On the worker thread,
 * Compare handles the NY160 family by first reading one checksum plus program and option data maps
 * from the device. It then reads each file and skips any that fail to read or belong to another
 * chip family. Each remaining file is either checked by checksum or handed to the device to
 * compare. Each file read reports its 1-based position as progress, which feeds SearchIndex. When
 * the worker ends, the matching paths are shown in a message and DialogResult is set to true.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.QWriter.Core;
using Quaneno.QWriter.Core.Factory;
using Quaneno.USBClassLibrary;
using Quaneno.USBClassLibrary.Core;
using Quaneno.USBClassLibrary.Util;

namespace Q_Writer.ViewModel
{
    public class MultiBinCompareViewModel : ViewModelBase
    {
        /// <summary>
        /// Compare fills this list on the worker thread, and it is read only in RunWorkerCompleted,
        /// after the loop has ended.
        /// </summary>
        private readonly List<string> _identicalBinFiles = new List<string>();
        private readonly List<string> _binFilePathList;
        private readonly Otp _otp;
        private readonly IDevice _device;
        private BackgroundWorker _bw;
        private bool? _dialogResult;
        private int _totalFileCount;
        private int _searchingIndex;
        private RelayCommand _cancelCommand;

        /// <summary>
        /// The worker starts here, so the search begins before the constructor returns.
        /// binFilePathList must not be null because its Count is read first.
        /// </summary>
        public MultiBinCompareViewModel(IDevice device, Otp otp, List<string> binFilePathList)
        {
            this._device = device;
            _otp = otp;
            _binFilePathList = binFilePathList;
            TotalFileCount = binFilePathList.Count;
            InitBackgroundWorker();
            _bw.RunWorkerAsync();
        }

        public bool? DialogResult
        {
            get
            {
                return _dialogResult;
            }
            set
            {
                _dialogResult = value;
                RaisePropertyChanged("DialogResult");
            }
        }

        public int TotalFileCount
        {
            get
            {
                return _totalFileCount;
            }
            set
            {
                if (_totalFileCount == value)
                {
                    return;
                }

                _totalFileCount = value;
                RaisePropertyChanged("TotalFileCount");
            }
        }

        /// <summary>
        /// This is a count of files read so far, not a percentage. With 40 files it runs from 1 to
        /// 40 against TotalFileCount.
        /// </summary>
        public int SearchIndex
        {
            get
            {
                return _searchingIndex;
            }
            set
            {
                if (_searchingIndex == value)
                {
                    return;
                }

                _searchingIndex = value;
                RaisePropertyChanged("SearchIndex");
            }
        }

        public RelayCommand CancelCommand
        {
            get { return _cancelCommand ?? (_cancelCommand = new RelayCommand(ExecuteCancel)); }
        }

        /// <summary>
        /// This only requests cancellation. Compare checks the flag before each file, so the file
        /// in progress is finished first.
        /// </summary>
        private void ExecuteCancel()
        {
            _bw.CancelAsync();
        }

        private void InitBackgroundWorker()
        {
            _bw = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
            _bw.DoWork += DoWork;
            _bw.ProgressChanged += ProgressChanged;
            _bw.RunWorkerCompleted += RunWorkerCompleted;
        }

        private void DoWork(object sender, DoWorkEventArgs e)
        {
            Compare(_otp, _binFilePathList, e);
        }
        
        private void ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            SearchIndex = e.ProgressPercentage;
        }
        
        /// <summary>
        /// This runs whether Compare finished, was cancelled or returned early, so matches found so
        /// far are shown and the dialog is closed either way. After an early error return the user
        /// sees the error box and then the no-match message.
        /// </summary>
        private void RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (_identicalBinFiles.Count == 0)
            {
                MessageBoxService.ShowMessage(MessageTable.NO_MATCH_BIN);
            }
            else
            {
                // Builds one line per matching path, each ending in a newline.
                var str = string.Empty;
                foreach (var file in _identicalBinFiles)
                {
                    str = str + file + Environment.NewLine;
                }

                MessageBoxService.ShowMessage(MessageTable.MATCH_BIN + Environment.NewLine + str);
            }

            DialogResult = true;
        }

        private void Compare(Otp otp, IEnumerable<string> getAllBinFilePath, CancelEventArgs e)
        {
            // deviceChecksum stays 0 and both maps stay empty unless the NY160 branch fills them
            // from the device.
            var deviceChecksum = 0;
            var size = otp.RomWithOcdSize;
            var configSize = ChipInformationService.OtpConfigSize(otp);
            var programDataMap = new Dictionary<int, byte>();
            var optionDataMap = new Dictionary<int, byte>();
            
            // Only NY160 chips read a checksum from the device up front. The device must implement
            // IChecksumCompare, and the NY8B021F 16-pin part is rejected.
            if (otp.Family == ChipFamily.NY160)
            {
                IChecksumCompare device = _device as IChecksumCompare;
                if (device == null)
                {
                    MessageBoxService.ShowError(MessageTable.DEVICE_NOT_SUPPORT_OPERATION);
                    return;
                }

                if (otp.Id == OtpId.NY8B021F_16pins)
                {
                    MessageBoxService.ShowError(MessageTable.DEVICE_NOT_SUPPORT_OPERATION);
                    return;
                }
                
                // This replaces the otp parameter with the description returned by the device, so
                // the family check and buffer lookups below use that chip. size and configSize
                // were already taken from the otp passed in.
                IDeviceResult result = device.GetOtpDataChecksum(out otp, out deviceChecksum, out programDataMap, out optionDataMap);
                if (!result.Success)
                {
                    MessageBoxService.ShowError(result.Messages);
                    return;
                }
            }
            
            // The counter starts at 1, so the value reported after the first file is 1.
            var i = 1;
            foreach (var file in getAllBinFilePath)
            {
                if (_bw.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                BinFileResult binFileResult = BinFileManager.Read(file);
                // Progress is reported before the read result is checked, so files that are
                // skipped still advance the count.
                _bw.ReportProgress(i++);
                if (!binFileResult.IsReadOk || binFileResult.BinFile.Chip.ChipFamily != otp.Family)
                {
                    continue;
                }

                absBinFile binOptionFile = Quaneno.QWriter.Core.Factory.BinFileFactory.GetBinFile(binFileResult.BinFile, file);
                // Files whose bin type supports option comparison are matched by checksum here.
                // All others go to the device's own BinCompare below.
                if (binOptionFile.SupportBinOptionComare)
                {
                    BinBufferResult programBuffer =
                        binFileResult.BinFile.GetOtpBuffer(otp.Id, otp.Revision, new WriterConfigData(binFileResult.BinFile));
                    if (!programBuffer.Ok)
                    {
                        continue;
                    }

                    IBuffer buffer = programBuffer.Buffer;
                    var isSupportRollingCode = binFileResult.BinFile.IsSupportRollingCode;
                    IChecksumMethod method = new ChecksumXorMethod();
                    // Program and option checksums use the same XOR method over the file's OTP
                    // buffer and the maps read from the device. Their sum must equal the device
                    // checksum exactly.
                    long programChecksum = OtpUtils.BinProgramDataChecksum(buffer.ToArray(), isSupportRollingCode, programDataMap,
                        otp.RomWithOcdSize, method);
                    var optionChecksum = OtpUtils.NY8BinOptionDataChecksum(otp, buffer.ToArray(), size, configSize, optionDataMap, method);
                    if (programChecksum + optionChecksum == deviceChecksum)
                    {
                        _identicalBinFiles.Add(file);
                    }

                    // A checksum mismatch does not fall back to BinCompare; the file is simply not
                    // added.
                    continue;
                }

                // If the device does not implement IBinCompareableDevice, result2 is null and the
                // file counts as not matching.
                IBinCompareableDevice binCompareableDevice = _device as IBinCompareableDevice;
                IDeviceResult result2 = binCompareableDevice?.BinCompare(binFileResult.BinFile, new ConfigData());
                if (result2 != null && result2.Success)
                {
                    _identicalBinFiles.Add(file);
                }
            }
        }
    }
}
