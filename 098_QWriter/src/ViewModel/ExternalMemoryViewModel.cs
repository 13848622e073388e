/*
 * Backs a dialog that edits an external EEPROM image and moves it between the editor and the
 * active writer device. The image lives in a ByteProvider seeded from the project config, and this
 * class always reads it through GetBufferData. Every device command first passes CheckDevice and
 * FileCheck. It then builds an ActionType flag set plus a DeviceAction that mirrors the erase,
 * program and verify boxes, and calls Execute. Execute runs the device work on a BackgroundWorker
 * and reports through ActionEnded. After a successful step that carries GetOtpData, a copy of the
 * buffer is kept so that later commands can skip resending unchanged data.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.Bin.Utils;
using Quaneno.Core;
using Quaneno.Gui.Wpf.Core;
using Quaneno.QWriter.Core;
using Quaneno.QWriter.Core.Factory;
using Quaneno.Resource;
using Quaneno.USBClassLibrary;
using Quaneno.Util;
using Q_Writer.Model;

namespace Q_Writer.ViewModel
{
    public class ExternalMemoryViewModel : ViewModelBase
    {
        /// <summary>
        /// Holds the editable EEPROM buffer; the WriterOpenFileService given here decides which
        /// stream it receives when a file is opened.
        /// </summary>
        private ByteProvider _byteProvider = new ByteProvider(Quaneno.Tools.ToolId.Writer, 64, new WriterOpenFileService());
        private IDevice _device;
        /// <summary>
        /// Project bin file, passed both to the firmware change in CheckDevice and to every
        /// ExecuteEEPROMAction call.
        /// </summary>
        private readonly absBinFile _binFile;
        private bool? _dialogResult;
        private bool _enable;
        private long _memorySize;
        private bool _isExceedSize;
        private RelayCommand _uploadCommand;
        /// <summary>
        /// Copy of the buffer as of the last successful action that included GetOtpData. It starts
        /// empty, so ExecuteDownloadAction is true for any non-empty buffer until the first
        /// successful download.
        /// </summary>
        private byte[] _compareModifyData = new byte[] { };
        private RelayCommand _oKFileCommand;
        private Dictionary<OtpId, string> _bodyItems;
        private OtpId _bodySelectedItem;
        private double _progress;
        private string _message;
        private bool _actionExecuting;
        private SolidColorBrush _messageColor;
        private RelayCommand _downloadCommand;
        /// <summary>
        /// The three step options default to on, and GetDeviceAction and ExecuteWrite read them at
        /// the moment a command runs.
        /// </summary>
        private bool _memoryErase = true;
        private bool _memoryProgram = true;
        private bool _memoryVerify = true;
        private RelayCommand _writeCommand;
        private RelayCommand _eraseCommand;
        private RelayCommand _programCommand;
        private RelayCommand _verifyCommand;

        /// <summary>
        /// Takes the device that is active at construction and then follows
        /// ActiveDeviceChangeEvent, so later device switches are picked up. The size limit comes
        /// from the project chip, and the buffer starts as the saved custom EEPROM data.
        /// </summary>
        public ExternalMemoryViewModel(WriterService writerService, BinFileService binFileService)
        {
            _device = writerService.ActiveDevice;
            _binFile = binFileService.BinFile;

            writerService.ActiveDeviceChangeEvent += (o, device) =>
            {
                _device = device;
            };

            // A chip whose body is not an NY8MaskRom gives 0 here, which makes DownloadCheck
            // prompt for any non-empty buffer.
            MemorySize = GetEEPROMSize(binFileService.BinFile.Chip.OtpPN);
            Enable = binFileService.Config.EnableCustomEEPROM;
            _byteProvider.Load(binFileService.Config.CustomEEPROMData);
        }

        public bool? DialogResult
        {
            get => _dialogResult;
            set
            {
                _dialogResult = value;
                RaisePropertyChanged("DialogResult");
            }
        }

        public bool Enable
        {
            get => _enable;
            set
            {
                if (_enable == value)
                {
                    return;
                }

                _enable = value;
                RaisePropertyChanged("Enable");
            }
        }

        public long MemorySize
        {
            get => _memorySize;
            set
            {
                if (_memorySize == value)
                {
                    return;
                }

                _memorySize = value;
                RaisePropertyChanged("MemorySize");
            }
        }

        public bool IsExceedSize
        {
            get => _isExceedSize;
            set
            {
                if (_isExceedSize == value)
                {
                    return;
                }

                _isExceedSize = value;
                RaisePropertyChanged("IsExceedSize");
            }
        }

        public ByteProvider ByteProvider
        {
            get => _byteProvider;
            set
            {
                if (_byteProvider == value)
                {
                    return;
                }

                _byteProvider = value;
                RaisePropertyChanged("ByteProvider");
            }
        }

        public RelayCommand UploadCommand => _uploadCommand ?? (_uploadCommand = new RelayCommand(ExecuteUpload));

        /// <summary>
        /// Reads the device's EEPROM and, after the user confirms, replaces the whole buffer with
        /// it. The read happens before the question, so declining still costs a device read; a
        /// failed read shows the device messages and leaves the buffer untouched.
        /// </summary>
        private void ExecuteUpload()
        {
            var checkDeviceResult = CheckDevice();
            if (!checkDeviceResult.Item1)
            {
                return;
            }

            var deviceResult = checkDeviceResult.Item2.ReadEEPROMData(out var bytes);
            if (!deviceResult.Success)
            {
                MessageBoxService.ShowError(deviceResult.Messages);
                return;
            }

            if (MessageBoxService.ShowYesNo(LanguageMessage.GetMessageString("T0083")) != MessageBoxResult.Yes)
            {
                return;
            }

            // An exception from Load becomes a generic failure message instead of escaping the
            // command.
            try
            {
                ByteProvider.Load(bytes);
            }
            catch (Exception e)
            {
                MessageBoxService.ShowError(MessageTable.FAIL);
            }
        }

        public RelayCommand OkCommand => _oKFileCommand ?? (_oKFileCommand = new RelayCommand(ExecuteOkCommand));

        /// <summary>
        /// Closes the dialog with a true result only when the buffer is non-empty and either fits
        /// MemorySize or the user accepts the overflow; otherwise DialogResult is not touched.
        /// </summary>
        private void ExecuteOkCommand()
        {
            if (!FileCheck())
            {
                return;
            }

            if (!DownloadCheck())
            {
                return;
            }

            DialogResult = true;
        }

        /// <summary>
        /// An unreadable buffer counts as empty here, because GetBufferData returns an empty array
        /// when ByteProvider.Read fails or throws.
        /// </summary>
        private bool FileCheck()
        {
            if (GetBufferData().Length == 0)
            {
                MessageBoxService.ShowError(LanguageMessage.GetMessageString("E2047"));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Oversize is only a warning. With MemorySize 256 and a 300-byte buffer, the user gets a
        /// yes/no prompt showing 256, and only Yes lets the caller continue; at 256 bytes or fewer
        /// no prompt appears.
        /// </summary>
        private bool DownloadCheck()
        {
            if (GetBufferData().Length > MemorySize)
            {
                return MessageBoxService.ShowYesNo(string.Format(LanguageMessage.GetMessageString("E2048"), MemorySize)) ==
                       MessageBoxResult.Yes;
            }

            return true;
        }

        /// <summary>
        /// Returns (true, device) only when a device is present and implements IEEPROMDevice. Every
        /// failure path shows its own error first, so callers simply return on false.
        /// </summary>
        private Tuple<bool, IEEPROMDevice> CheckDevice()
        {
            if (_device == null || !_device.DeviceExist)
            {
                MessageBoxService.ShowError(MessageTable.DEVICE_NOT_CONNECT);
                return new Tuple<bool, IEEPROMDevice>(false, null);
            }

            if (!(_device is IEEPROMDevice device))
            {
                MessageBoxService.ShowError(MessageTable.DEVICE_NOT_SUPPORT_OPERATION);
                return new Tuple<bool, IEEPROMDevice>(false, null);
            }

            // For the NY8OTPWriterB type, the writer is first asked to change firmware for the
            // project bin file. When the call reports a change in Item2, the calling thread pauses
            // two seconds before the device is used.
            if (_device.Type == DeviceType.NY8OTPWriterB)
            {
                if (_device is NY8OTPWriterB ny8otpWriterB && ny8otpWriterB.DeviceExist)
                {
                    var changeFirmwareResult = DeviceFactory.GetDevice(_device).ChangeFirmware(_binFile, true);
                    if (changeFirmwareResult.Item2)
                    {
                        Thread.Sleep(2000);
                    }

                    // After the firmware step, the returned device is taken again from _device and
                    // checked anew.
                    device = _device as IEEPROMDevice;
                    if (device == null)
                    {
                        MessageBoxService.ShowError(MessageTable.DEVICE_NOT_SUPPORT_OPERATION);
                        return new Tuple<bool, IEEPROMDevice>(false, null);
                    }
                }
                else
                {
                    MessageBoxService.ShowError(MessageTable.DEVICE_NOT_CONNECT);
                    return new Tuple<bool, IEEPROMDevice>(false, null);
                }
            }

            return new Tuple<bool, IEEPROMDevice>(true, device);
        }

        /// <summary>
        /// Never throws and never returns null: a failed or throwing read yields an empty array,
        /// which callers treat as no data.
        /// </summary>
        internal byte[] GetBufferData()
        {
            var data = new byte[] { };
            try
            {
                var result = ByteProvider.Read();
                if (result.Item1)
                {
                    data = result.Item2;
                }

                return data;
            }
            catch (Exception)
            {
                return data;
            }
        }

        /// <summary>
        /// Looks up the body by the enum's name; any exception, or a body that is not an
        /// NY8MaskRom, yields 0 bytes.
        /// </summary>
        private int GetEEPROMSize(OtpId otpId)
        {
            try
            {
                var ny8MaskRom = MaskRomManager.GetBody(otpId.ToString()) as NY8MaskRom;
                return ny8MaskRom == null ? 0 : ny8MaskRom.EEPROMSizeInByte;
            }
            catch (Exception e)
            {
                return 0;
            }
        }
        /// <summary>
        /// Asked before data is sent to the device. With no handler the command proceeds, and a
        /// false from the handler cancels it; with several handlers only the last one's return
        /// value counts.
        /// </summary>
        public event Func<bool, bool> RecallWritingTimesEvent;

        /// <summary>
        /// True when the buffer differs from the last downloaded copy. Example: after downloading
        /// bytes {1,2}, editing to {1,3} makes it true again; an empty buffer against the initial
        /// empty copy gives false.
        /// </summary>
        internal bool ExecuteDownloadAction => !_compareModifyData.SequenceEqual(GetBufferData());

        public Dictionary<OtpId, string> BodyItems
        {
            get => _bodyItems;
            set
            {
                _bodyItems = value;
                RaisePropertyChanged("BodyItems");
            }
        }

        /// <summary>
        /// MemorySize is recomputed from the new body before the field changes, so size checks
        /// follow the chosen body. Unlike most setters here, it raises a change notification even
        /// when the value is unchanged.
        /// </summary>
        public OtpId BodySelectedItem
        {
            get => _bodySelectedItem;
            set
            {
                MemorySize = GetEEPROMSize(value);
                _bodySelectedItem = value;
                RaisePropertyChanged("BodySelectedItem");
            }
        }

        public double Progress
        {
            get => _progress;
            set
            {
                // Differences under 0.0001 count as no change, so rounding-level updates raise no
                // notification.
                if (Math.Abs(_progress - value) < 0.0001)
                {
                    return;
                }

                _progress = value;
                RaisePropertyChanged("Progress");
            }
        }

        public string Message
        {
            get => _message;
            set
            {
                if (_message == value)
                {
                    return;
                }

                _message = value;
                RaisePropertyChanged("Message");
            }
        }

        /// <summary>
        /// Set true by ActionStarted and false by ActionEnded, bracketing each background run.
        /// </summary>
        public bool ActionExecuting
        {
            get => _actionExecuting;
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

        public SolidColorBrush MessageColor
        {
            get => _messageColor;
            set
            {
                _messageColor = value;
                RaisePropertyChanged("MessageColor");
            }
        }

        public RelayCommand DownloadCommand => _downloadCommand ?? (_downloadCommand = new RelayCommand(ExecuteDownload));

        public bool MemoryErase
        {
            get => _memoryErase;
            set
            {
                if (_memoryErase == value)
                {
                    return;
                }

                _memoryErase = value;
                RaisePropertyChanged("MemoryErase");
            }
        }

        public bool MemoryProgram
        {
            get => _memoryProgram;
            set
            {
                if (_memoryProgram == value)
                {
                    return;
                }

                _memoryProgram = value;
                RaisePropertyChanged("MemoryProgram");
            }
        }

        public bool MemoryVerify
        {
            get => _memoryVerify;
            set
            {
                if (_memoryVerify == value)
                {
                    return;
                }

                _memoryVerify = value;
                RaisePropertyChanged("MemoryVerify");
            }
        }

        public RelayCommand WriteCommand => _writeCommand ?? (_writeCommand = new RelayCommand(ExecuteWrite));
        public RelayCommand EraseCommand => _eraseCommand ?? (_eraseCommand = new RelayCommand(ExecuteErase));
        public RelayCommand ProgramCommand => _programCommand ?? (_programCommand = new RelayCommand(ExecuteProgram));
        public RelayCommand VerifyCommand => _verifyCommand ?? (_verifyCommand = new RelayCommand(ExecuteVerify));

        /// <summary>
        /// Sends the buffer unconditionally. Unlike Write, Program and Verify, it always adds
        /// GetOtpData and ExternalMemoryAction and always consults RecallWritingTimesEvent, even
        /// when the buffer equals the last downloaded copy.
        /// </summary>
        private void ExecuteDownload()
        {
            var checkDeviceResult = CheckDevice();
            if (!checkDeviceResult.Item1)
            {
                return;
            }

            var device = checkDeviceResult.Item2;
            if (!FileCheck())
            {
                return;
            }

            if (!DownloadCheck())
            {
                return;
            }

            // The body comes from the selected item rather than the project chip used in the
            // constructor; OtpId.NONE means no match.
            var otp = OtpManager.GetBody(BodySelectedItem);
            if (otp.Id == OtpId.NONE)
            {
                MessageBoxService.ShowError(MessageTable.OTP_NOT_FOUND);
                return;
            }

            // The DeviceAction still mirrors the three step check boxes, while executeAction
            // carries only the download flags.
            var deviceAction = GetDeviceAction();
            var executeAction = ActionType.GetOtpData | ActionType.ExternalMemoryAction;

            var item = RecallWritingTimesEvent?.Invoke(true);
            if (item != null && !item.GetValueOrDefault())
            {
                return;
            }

            var downloadData = GetBufferData();
            Execute(device, downloadData, deviceAction, otp, executeAction);
        }

        /// <summary>
        /// Combines an optional download with whichever of erase, program and verify are checked.
        /// Example: an unchanged buffer with only Erase and Verify checked gives
        /// ExternalMemoryErase | ExternalMemoryVerify. An edited buffer adds GetOtpData |
        /// ExternalMemoryAction, and only that case runs DownloadCheck and RecallWritingTimesEvent.
        /// </summary>
        private void ExecuteWrite()
        {
            var checkDeviceResult = CheckDevice();
            if (!checkDeviceResult.Item1)
            {
                return;
            }

            var device = checkDeviceResult.Item2;
            if (!FileCheck())
            {
                return;
            }

            var otp = OtpManager.GetBody(BodySelectedItem);
            if (otp.Id == OtpId.NONE)
            {
                MessageBoxService.ShowError(MessageTable.OTP_NOT_FOUND);
                return;
            }

            if (ExecuteDownloadAction)
            {
                if (!DownloadCheck())
                {
                    return;
                }

                var item = RecallWritingTimesEvent?.Invoke(true);
                if (item != null && !item.GetValueOrDefault())
                {
                    return;
                }
            }

            var deviceAction = GetDeviceAction();
            // With no boxes checked and an unchanged buffer, the flags stay None and Execute still
            // runs.
            var executeAction = ActionType.None;
            if (ExecuteDownloadAction)
            {
                executeAction |= ActionType.GetOtpData | ActionType.ExternalMemoryAction;
            }

            if (MemoryErase)
            {
                executeAction |= ActionType.ExternalMemoryErase;
            }

            if (MemoryProgram)
            {
                executeAction |= ActionType.ExternalMemoryProgram;
            }

            if (MemoryVerify)
            {
                executeAction |= ActionType.ExternalMemoryVerify;
            }

            var downloadData = GetBufferData();
            Execute(device, downloadData, deviceAction, otp, executeAction);
        }

        /// <summary>
        /// Only the erase flag is sent, yet FileCheck still demands a non-empty buffer. There is no
        /// size check and no RecallWritingTimesEvent call, and the DeviceAction still mirrors all
        /// three boxes.
        /// </summary>
        private void ExecuteErase()
        {
            var checkDeviceResult = CheckDevice();
            if (!checkDeviceResult.Item1)
            {
                return;
            }

            var device = checkDeviceResult.Item2;
            if (!FileCheck())
            {
                return;
            }

            var otp = OtpManager.GetBody(BodySelectedItem);
            if (otp.Id == OtpId.NONE)
            {
                MessageBoxService.ShowError(MessageTable.OTP_NOT_FOUND);
                return;
            }

            Execute(device, GetBufferData(), GetDeviceAction(), otp, ActionType.ExternalMemoryErase);
        }

        /// <summary>
        /// Programs the device, adding a download first only when the buffer changed since the last
        /// successful download. That download case passes the same size check and writing-times
        /// approval as ExecuteWrite.
        /// </summary>
        private void ExecuteProgram()
        {
            var checkDeviceResult = CheckDevice();
            if (!checkDeviceResult.Item1)
            {
                return;
            }

            var device = checkDeviceResult.Item2;
            if (!FileCheck())
            {
                return;
            }

            var otp = OtpManager.GetBody(BodySelectedItem);
            if (otp.Id == OtpId.NONE)
            {
                MessageBoxService.ShowError(MessageTable.OTP_NOT_FOUND);
                return;
            }

            if (ExecuteDownloadAction)
            {
                if (!DownloadCheck())
                {
                    return;
                }

                var item = RecallWritingTimesEvent?.Invoke(true);
                if (item != null && !item.GetValueOrDefault())
                {
                    return;
                }
            }

            var executeAction = ActionType.ExternalMemoryProgram;
            if (ExecuteDownloadAction)
            {
                executeAction |= ActionType.GetOtpData | ActionType.ExternalMemoryAction;
            }

            Execute(device, GetBufferData(), GetDeviceAction(), otp, executeAction);
        }

        /// <summary>
        /// Verifies the device, adding a download first only when the buffer changed. It follows
        /// the same approval steps as ExecuteProgram before the download flags are added.
        /// </summary>
        private void ExecuteVerify()
        {
            var checkDeviceResult = CheckDevice();
            if (!checkDeviceResult.Item1)
            {
                return;
            }

            var device = checkDeviceResult.Item2;
            if (!FileCheck())
            {
                return;
            }

            var otp = OtpManager.GetBody(BodySelectedItem);
            if (otp.Id == OtpId.NONE)
            {
                MessageBoxService.ShowError(MessageTable.OTP_NOT_FOUND);
                return;
            }

            if (ExecuteDownloadAction)
            {
                if (!DownloadCheck())
                {
                    return;
                }

                var item = RecallWritingTimesEvent?.Invoke(true);
                if (item != null && !item.GetValueOrDefault())
                {
                    return;
                }
            }


            var executeAction = ActionType.ExternalMemoryVerify;
            if (ExecuteDownloadAction)
            {
                executeAction |= ActionType.GetOtpData | ActionType.ExternalMemoryAction;
            }

            Execute(device, GetBufferData(), GetDeviceAction(), otp, executeAction);
        }

        /// <summary>
        /// Always targets ChipB's EEPROM with the chip action disabled. The erase, program and
        /// verify switches copy the current check boxes, whichever command called.
        /// </summary>
        private DeviceAction GetDeviceAction()
        {
            return new DeviceAction(ChipType.ChipB, ExternalMemoryType.EEPROM)
            {
                ChipAction =
                {
                    Enable = false
                },
                ExternalMemoryAction =
                {
                    Enable = true,
                    Erase = MemoryErase,
                    Program = MemoryProgram,
                    Verify = MemoryVerify
                }
            };
        }

        /// <summary>
        /// Runs the device work on a BackgroundWorker so the caller returns at once. ActionStarted
        /// runs first on the calling thread. The worker subscribes to progress and turns any
        /// exception into a FAILURE DeviceResult carrying the device name. RunWorkerCompleted,
        /// which BackgroundWorker raises through the SynchronizationContext captured at
        /// RunWorkerAsync, hands the result and flags to ActionEnded.
        /// </summary>
        private void Execute(IEEPROMDevice eepromDevice, byte[] downloadDataBytes, DeviceAction deviceAction, Otp otp,
            ActionType executeAction)
        {
            ActionStarted();
            var bgw = new BackgroundWorker();
            bgw.DoWork += (sender, args) =>
            {
                // Setting both cultures from the saved language makes any text formatted on this
                // worker thread follow that language.
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(RegistryService.Language);
                Thread.CurrentThread.CurrentCulture = new CultureInfo(RegistryService.Language);
                try
                {
                    Progress = 0;
                    if (eepromDevice is IDevice device)
                    {
                        // Progress updates arrive through this handler while ExecuteEEPROMAction
                        // runs.
                        device.ProgressValueChanged += DeviceOnProgressValueChanged;
                    }

                    var executeResult = eepromDevice.ExecuteEEPROMAction(downloadDataBytes, deviceAction, otp.Id, executeAction, _binFile);
                    args.Result = executeResult;
                }
                catch (Exception)
                {
                    args.Result = new DeviceResult(MessageCode.FAILURE, (eepromDevice as IDevice)?.DeviceName, false);
                }
            };


            bgw.RunWorkerCompleted += (sender, args) =>
            {
                if (!(args.Result is IDeviceResult result))
                {
                    ActionEnded(new Tuple<IDeviceResult, ActionType>(null, executeAction));
                }
                else
                {
                    ActionEnded(new Tuple<IDeviceResult, ActionType>(result, executeAction));
                }
            };

            bgw.RunWorkerAsync();
        }

        private void ActionStarted()
        {
            ClearMessage();
            Message = LanguageMessage.GetMessageString("T0081");
            ActionExecuting = true;
            MessageColor = Brushes.Black;
        }

        /// <summary>
        /// Resets the message, progress and busy flag, then writes one line per step. On success it
        /// writes black lines for each flag present, in the order download, erase, program, verify;
        /// for example, Program with an edited buffer gives a download line and then a program
        /// line. On failure it writes one red line chosen by error code, falling back to the
        /// device's own messages.
        /// </summary>
        private void ActionEnded(Tuple<IDeviceResult, ActionType> result)
        {
            ClearMessage();
            Progress = 0;
            ActionExecuting = false;
            if (result == null)
            {
                return;
            }

            var deviceResult = result.Item1;
            var actionType = result.Item2;

            if (deviceResult.Success)
            {
                MessageColor = Brushes.Black;
                if (actionType.HasFlag(ActionType.GetOtpData))
                {
                    // Recording the buffer here is what keeps ExecuteDownloadAction false until
                    // the next edit.
                    _compareModifyData = GetBufferData();
                    AddMessage(string.Format(LanguageMessage.GetMessageString("T0080") + MessageTable.OK,
                        EnumEx.GetDescription(ExternalMemoryType.EEPROM)));
                }

                if (actionType.HasFlag(ActionType.ExternalMemoryErase))
                {
                    AddMessage(string.Format(MessageTable.ExternalErasing + MessageTable.OK,
                        EnumEx.GetDescription(ExternalMemoryType.EEPROM)));
                }

                if (actionType.HasFlag(ActionType.ExternalMemoryProgram))
                {
                    AddMessage(string.Format(MessageTable.ExternalProgramming + MessageTable.OK,
                        EnumEx.GetDescription(ExternalMemoryType.EEPROM)));
                }

                if (actionType.HasFlag(ActionType.ExternalMemoryVerify))
                {
                    AddMessage(string.Format(MessageTable.ExternalVerifying + MessageTable.OK,
                        EnumEx.GetDescription(ExternalMemoryType.EEPROM)));
                }
            }
            else
            {
                MessageColor = Brushes.Red;
                switch (deviceResult.ErrorCode)
                {
                    case MessageCode.ExternalErroring:
                        AddMessage(string.Format(MessageTable.ExternalErasing + MessageTable.FAIL,
                            EnumEx.GetDescription(ExternalMemoryType.EEPROM)));
                        break;
                    case MessageCode.ExternalProgramFailure:
                        AddMessage(string.Format(MessageTable.ExternalProgramming + MessageTable.FAIL,
                            EnumEx.GetDescription(ExternalMemoryType.EEPROM)));
                        break;
                    case MessageCode.ExternalVerifyFailure:
                        AddMessage(string.Format(MessageTable.ExternalVerifying + MessageTable.FAIL,
                            EnumEx.GetDescription(ExternalMemoryType.EEPROM)));
                        break;
                    default:
                        AddMessage(deviceResult.Messages);
                        break;
                }
            }
        }

        /// <summary>
        /// Totals outside 0 to 100 are dropped, so the bar only moves within the percent range.
        /// </summary>
        private void DeviceOnProgressValueChanged(ProgressEventArgs progressEventArgs)
        {
            if (progressEventArgs.TotalValue < 0 || progressEventArgs.TotalValue > 100) return;

            Progress = progressEventArgs.TotalValue;
        }

        /// <summary>
        /// Messages accumulate, each ending in a newline; ClearMessage empties them at the start
        /// and end of every action.
        /// </summary>
        private void AddMessage(string message)
        {
            Message = Message + message + Environment.NewLine;
        }

        private void ClearMessage()
        {
            Message = string.Empty;
        }
    }

    /// <summary>
    /// Supplies the stream for an opened file. A bin file that reads correctly and holds an EEPROM
    /// pack yields its external-memory raw data with true, after an informational message. Anything
    /// else yields the file's raw bytes with false, and any exception yields false with an empty
    /// stream.
    /// </summary>
    class WriterOpenFileService : IOpenFileService
    {
        public Tuple<bool, Stream> Execute(string filePath)
        {
            try
            {
                var readResult = BinFileManager.Read(filePath);
                if (readResult.IsReadOk && BinFileUtility.HasEEPROMPackBinFile(readResult.BinFile))
                {
                    var getRawEeData = readResult.BinFile.GetRawData(RawDataType.ExternalMemory);
                    if (getRawEeData.Ok)
                    {
                        MessageBoxService.ShowMessage(LanguageMessage.GetMessageString("T0082"));
                        return new Tuple<bool, Stream>(true, new MemoryStream(getRawEeData.Buffer.ToArray()));
                    }
                }
                
                // Also reached when the pack exists but its raw data is not Ok, in which case the
                // whole file is used as it is.
                var data =new MemoryStream(File.ReadAllBytes(filePath));
                return new Tuple<bool, Stream>(false, data);
            }
            catch (Exception e)
            {
                return new Tuple<bool,Stream>(false, new MemoryStream());
            }
        }
    }
}
