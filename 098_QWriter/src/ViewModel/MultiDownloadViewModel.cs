/*
 * Writes one bin file to several writer devices in turn and keeps a colored log of the session for
 * the view. DetectCommand and DownloadCommand both fetch the device path list, check each device's
 * firmware, and set DeviceCount and TotalProgressValue. DownloadCommand then hands the list to a
 * BackgroundWorker, which points the shared IMultiDownload at each path and runs the MultiDownload
 * action. Each result goes to DownloadProgressChanged, which logs it and advances DownloadIndex.
 * The device's own progress events are offset by DownloadIndex times 100, so ProgressValue climbs
 * across the whole session toward TotalProgressValue.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.QWriter.Core;
using Quaneno.USBClassLibrary;
using Quaneno.USBClassLibrary.Core;
using ActionType = Quaneno.USBClassLibrary.ActionType;

namespace Q_Writer.ViewModel
{
    public class MultiDownloadViewModel : ViewModelBase
    {
        private BackgroundWorker _downloadbw;
        private readonly IOTPDevice _device;
        /// <summary>
        /// This is the same object as _device viewed through IMultiDownload. It is null when the
        /// device does not implement that interface, and both commands check for this before doing
        /// anything.
        /// </summary>
        private readonly IMultiDownload _multiWriter;
        private readonly IBinFile _binFile;
        private readonly WriterConfigData _configData;
        private readonly OtpId _targetChip;
        private ObservableCollection<OtpLogStatus> _otpLogStatusList = new ObservableCollection<OtpLogStatus>();
        /// <summary>
        /// Set on the worker thread when a cancel request is seen between devices, and reset once
        /// the completion handler has logged it.
        /// </summary>
        private bool isCancel;
        private string _deviceName;
        private int _deviceCount;
        private int _downloadIndex;
        private bool _actionExecuting;
        private string _downloadAction;
        private string _targetChipName;
        private double _progressValue;
        private int _totalProgressValue;
        private RelayCommand _DetectCommand;
        private RelayCommand _DownloadCommand;
        private RelayCommand _cancelCommand;

        /// <summary>
        /// device must be non-null because its name and event are used at once. The handler stays
        /// subscribed for the life of this view model, and the worker is prepared here but not
        /// started.
        /// </summary>
        public MultiDownloadViewModel(IOTPDevice device, IBinFile binFile, WriterConfigData configData, OtpId targetChip)
        {
            _device = device;
            _multiWriter = device as IMultiDownload;
            _binFile = binFile;
            _configData = configData;
            _targetChip = targetChip;
            DeviceName = device.DeviceName;
            DownloadAction = Helper.DeviceActionCombinationText(configData.DeviceAction);
            TargetChipName = Helper.ChangeDisplayBodyName(targetChip);
            _device.ProgressValueChanged += Device_ProgressValueChanged;
            _downloadbw = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
            _downloadbw.DoWork += DownloadDoWork;
            _downloadbw.ProgressChanged += DownloadProgressChanged;
            _downloadbw.RunWorkerCompleted += DownloadRunWorkerCompleted;
        }

        public string DeviceName
        {
            get
            {
                return _deviceName;
            }
            set
            {
                if (_deviceName == value)
                {
                    return;
                }

                _deviceName = value;
                RaisePropertyChanged("DeviceName");
            }
        }

        public int DeviceCount
        {
            get
            {
                return _deviceCount;
            }
            set
            {
                if (_deviceCount == value)
                {
                    return;
                }

                _deviceCount = value;
                RaisePropertyChanged("DeviceCount");
            }
        }

        public int DownloadIndex
        {
            get
            {
                return _downloadIndex;
            }
            set
            {
                if (_downloadIndex == value)
                {
                    return;
                }

                _downloadIndex = value;
                RaisePropertyChanged("DownloadIndex");
            }
        }

        public bool ActionExecuting
        {
            get
            {
                return _actionExecuting;
            }
            set
            {
                if (_actionExecuting == value)
                {
                    return;
                }

                _actionExecuting = value;
                RaisePropertyChanged("ActionExecuting");
            }
        }

        public string DownloadAction
        {
            get
            {
                return _downloadAction;
            }
            set
            {
                if (_downloadAction == value)
                {
                    return;
                }

                _downloadAction = value;
                RaisePropertyChanged("DownloadAction");
            }
        }

        public string TargetChipName
        {
            get
            {
                return _targetChipName;
            }
            set
            {
                if (_targetChipName == value)
                {
                    return;
                }

                _targetChipName = value;
                RaisePropertyChanged("TargetChipName");
            }
        }

        public double ProgressValue
        {
            get
            {
                return _progressValue;
            }
            set
            {
                if (_progressValue == value)
                {
                    return;
                }

                _progressValue = value;
                RaisePropertyChanged("ProgressValue");
            }
        }

        /// <summary>
        /// This is the scale of the whole session at 100 per device, so 3 devices give a maximum of
        /// 300.
        /// </summary>
        public int TotalProgressValue
        {
            get { return _totalProgressValue; }
            set
            {
                if (_totalProgressValue == value)
                {
                    return;
                }

                _totalProgressValue = value;
                RaisePropertyChanged("TotalProgressValue");
            }
        }

        public ObservableCollection<OtpLogStatus> OtpLogStatusList
        {
            get
            {
                return _otpLogStatusList;
            }
            set
            {
                if (_otpLogStatusList == value)
                {
                    return;
                }

                _otpLogStatusList = value;
                RaisePropertyChanged("OtpLogStatusList");
            }
        }

        public RelayCommand DetectCommand
        {
            get { return _DetectCommand ?? (_DetectCommand = new RelayCommand(ExecuteDetect)); }
        }

        /// <summary>
        /// Lists the connected devices and checks their firmware without downloading anything.
        /// </summary>
        private void ExecuteDetect()
        {
            ProgressValue = DownloadIndex = 0;
            OtpLogStatusList.Clear();
            OtpLogStatusList.Add(new OtpLogStatus(MessageTable.DetectingDevice, Brushes.Blue));
            if (_multiWriter == null)
            {
                OtpLogStatusList.Add(new OtpLogStatus(MessageTable.FAIL, Brushes.Red));
                return;
            }
            
            List<object> devicePathList = _multiWriter.GetDevicePathList();
            // On a firmware failure the log keeps the per-device lines written by
            // CheckFirmwareVersion, and DeviceCount keeps its previous value.
            if (!CheckFirmwareVersion(devicePathList))
            {
                return;
            }
            
            DeviceCount = devicePathList.Count;
            TotalProgressValue = DeviceCount * 100;
            // Clears the firmware lines again so that only the device count remains in the log.
            OtpLogStatusList.Clear();
            OtpLogStatusList.Add(new OtpLogStatus(string.Format(MessageTable.DeviceCount, DeviceCount), Brushes.Blue));
        }

        public RelayCommand DownloadCommand
        {
            get { return _DownloadCommand ?? (_DownloadCommand = new RelayCommand(ExecuteDownload)); }
        }

        private void ExecuteDownload()
        {
            DownloadIndex = 0;
            // Progress starts at 2 rather than 0 and stays there until the first valid device
            // progress event sets it.
            ProgressValue = 2;
            OtpLogStatusList.Clear();
            if (_multiWriter == null)
            {
                OtpLogStatusList.Add(new OtpLogStatus(MessageTable.FAIL, Brushes.Red));
                return;
            }
            
            List<object> devicePathList = _multiWriter.GetDevicePathList();
            if (!CheckFirmwareVersion(devicePathList))
            {
                return;
            }
            
            DeviceCount = devicePathList.Count;
            TotalProgressValue = DeviceCount * 100;
            OtpLogStatusList.Add(new OtpLogStatus(string.Format(MessageTable.DeviceCount, DeviceCount), Brushes.Blue));
                
            // The path list is passed to the worker as its argument. Starting the worker while it
            // is still busy makes BackgroundWorker throw InvalidOperationException.
            _downloadbw.RunWorkerAsync(devicePathList);
        }

        /// <summary>
        /// Values outside 0 to 100 are ignored. DownloadIndex counts the devices already finished.
        /// With DownloadIndex 2, a write event at 40 gives 240, while an erase event at 40 is
        /// scaled to a tenth and gives 204.
        /// </summary>
        private void Device_ProgressValueChanged(ProgressEventArgs e)
        {
            if (e.TotalValue < 0 || e.TotalValue > 100)
            {
                return;
            }
            ProgressValue = e.Status == DownloadStatus.Erase ? (e.TotalValue * 0.1) + (DownloadIndex * 100) : e.TotalValue + (DownloadIndex * 100);
        }

        public RelayCommand CancelCommand
        {
            get { return _cancelCommand ?? (_cancelCommand = new RelayCommand(ExecuteCancel)); }
        }

        /// <summary>
        /// The log line appears immediately, but the worker stops only between devices, so the
        /// current device's action runs to its end.
        /// </summary>
        private void ExecuteCancel()
        {
            OtpLogStatusList.Add(new OtpLogStatus(MessageTable.Cancel + " ... ", Brushes.Red));
            _downloadbw.CancelAsync();
        }

        /// <summary>
        /// This runs on the worker thread. MultiDeviceDownload is set here and cleared again in
        /// DownloadRunWorkerCompleted.
        /// </summary>
        private void DownloadDoWork(object sender, DoWorkEventArgs e)
        {
            _configData.MultiDeviceDownload = true;
            ActionExecuting = true;

            int index = 1;
            List<IDeviceResult> results = new List<IDeviceResult>();
            List<object> devicePathList = e.Argument as List<object>;
            // ExecuteDownload always passes a List<object>, so this guard is not hit on that path.
            if (devicePathList == null)
            {
                return;
            }

            foreach (object devicePath in devicePathList)
            {
                if (_downloadbw.CancellationPending)
                {
                    isCancel = true;
                    break;
                }
                // The shared writer is pointed at the next path before each Execute, so devices
                // are written strictly one after another.
                _multiWriter.DevicePath = devicePath;
                IDeviceResult writerResult = _device.Execute(ActionType.MultiDownload, _targetChip, _binFile, _configData);
                // Sends the 1-based device number as the progress value and the success flag as
                // UserState, which DownloadProgressChanged casts back to bool.
                _downloadbw.ReportProgress(index++, writerResult.Success);
                results.Add(writerResult);
            }
            
            // After a cancel, the list holds only the devices completed before the break.
            e.Result = results;
        }

        private void DownloadProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            string status = ((bool)e.UserState ) ? MessageTable.OK : MessageTable.FAIL;
            SolidColorBrush color = ((bool)e.UserState ) ? Brushes.Blue : Brushes.Red;
            // Setting DownloadIndex to the number of finished devices moves the offset used by
            // Device_ProgressValueChanged to the next device's 100-wide slot. After device 1
            // finishes, the next device's events start at 100.
            DownloadIndex = e.ProgressPercentage;
            // D02 pads the number to two digits, as in #03. Every line shows the same DeviceName
            // because it comes from the single device object.
            OtpLogStatusList.Add(new OtpLogStatus($"#{DownloadIndex:D02} {_device.DeviceName} ... {status}", color));
        }
        
        /// <summary>
        /// This runs after the worker ends, whether it finished, was cancelled or threw.
        /// </summary>
        private void DownloadRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            _configData.MultiDeviceDownload = false;
            ActionExecuting = false;
            if (isCancel)
            {
                OtpLogStatusList.Add(new OtpLogStatus(MessageTable.SessionCancel, Brushes.Red));
                isCancel = false;
            }

            // After an exception the counts are skipped, since reading e.Result would throw when
            // Error is set.
            if (e.Error != null)
            {
                OtpLogStatusList.Add(new OtpLogStatus(MessageTable.FAIL + " : " + e.Error.Message, Brushes.Red));
                return;
            }

            List<IDeviceResult> results = (List<IDeviceResult>)e.Result;
            // The counts cover only the devices actually attempted, so after a cancel they can add
            // up to less than DeviceCount.
            int success = results.Count(x => x.Success);
            int fail = results.Count(x => !x.Success);
            OtpLogStatusList.Add(new OtpLogStatus(string.Format(MessageTable.SuccessCount, success), Brushes.Blue));
            OtpLogStatusList.Add(new OtpLogStatus(string.Format(MessageTable.FailCount, fail), 
                                                  fail == 0 ? Brushes.Blue : Brushes.Red));
        }

        /// <summary>
        /// Clears the log and writes one line per device, showing its firmware version in at least
        /// three hex digits. A line is blue when CheckFirmwareUpdate succeeds and red when not.
        /// Every device is checked even after a failure, and then one extra message is added and
        /// false is returned. An empty list returns true.
        /// </summary>
        private bool CheckFirmwareVersion(List<object> devicePathList)
        {
            OtpLogStatusList.Clear();
            int i = 1;
            bool fwBuildCheck = false;
            foreach (object devicePath in devicePathList)
            {
                (bool success, int firmwareVersion) = _multiWriter.CheckFirmwareUpdate(devicePath);
                if (success)
                {
                    OtpLogStatusList.Add(new OtpLogStatus($"#{i:D02} {_device.DeviceName} ... FW:0x{firmwareVersion:X3}", Brushes.Blue));
                }
                else
                {
                    OtpLogStatusList.Add(new OtpLogStatus($"#{i:D02} {_device.DeviceName} ... FW:0x{firmwareVersion:X3}", Brushes.Red));
                    fwBuildCheck = true;
                }

                i++;
            }
            
            if (fwBuildCheck)
            {
                OtpLogStatusList.Add(new OtpLogStatus(MessageTable.CheckFirmwareMSG, Brushes.Red));
                return false;
            }

            return true;
        }
    }
}
