/*
 * Loads a T9X file and writes its data, merged with option data read back from the chip, into a
 * PAY7601 through the connected writer. OpenFileCommand must succeed first: it stores the data
 * bytes and the file's GUI info and enables CanProgram, which ProgramT9XCommand then uses.
 * Programming checks the connection, the device capabilities and the chip id, then reads option
 * data on a background worker while an invisible modal window holds the UI.
 * RecallWritingTimesEvent may veto the write; otherwise a bin file is built and programmed with
 * EnforceProgram, the writer config is erased and the outcome is reported.
 */
namespace Q_Writer.ViewModel
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;
    using Microsoft.Win32;
    using Quaneno.Bin;
    using Quaneno.Bin.Core;
    using Quaneno.QFile;
    using Quaneno.QWriter.Core;
    using Quaneno.Core;
    using Quaneno.QWriter.Core.Factory;
    using Quaneno.USBClassLibrary;
    using System.Threading;

    public class ProgramT9XFileViewModel : ViewModelBase
    {
        /// <summary>
        /// The byte count requested from GetOtpData when reading the chip's option data.
        /// </summary>
        private const int ReadOptionPalSize = 0x300;
        /// <summary>
        /// Filled by ExecuteOpenFileCommand and combined with the chip's option data in
        /// ExecuteProgramT9XCommand.
        /// </summary>
        private byte[] _t9XPalDataBytes;
        private readonly IDevice _device;
        private string _openFileName;
        private bool _canProgram;
        

        private RelayCommand _openFileCommand;
        private RelayCommand _programT9XCommand;

        /// <summary>
        /// Raised with true before programming. A handler returning false cancels the write, while
        /// no handler, or one returning true, lets it proceed.
        /// </summary>
        public event Func<bool, bool> RecallWritingTimesEvent;
        public ProgramT9XFileViewModel(IDevice device)
        {
            this._device = device;
        }

        internal T9xGuiInfo T9XInfo { get; private set; }

        public string OpenFileName
        {
            get
            {
                return this._openFileName;
            }

            set
            {
                if (this._openFileName == value)
                {
                    return;
                }

                this._openFileName = value;
                this.RaisePropertyChanged("OpenFileName");
            }
        }

        public bool CanProgram
        {
            get
            {
                return this._canProgram;
            }

            set
            {
                if (this._canProgram == value)
                {
                    return;
                }

                this._canProgram = value;
                this.RaisePropertyChanged("CanProgram");
            }
        }

        public RelayCommand OpenFileCommand
        {
            get
            {
                return this._openFileCommand ?? (this._openFileCommand = new RelayCommand(this.ExecuteOpenFileCommand));
            }
        }

        private void ExecuteOpenFileCommand()
        {
            var openFileDialog = new OpenFileDialog
            {
                Filter = @"T9X files (*.t9x)|*.t9x|All files (*.*)|*.*"
            };

            if (openFileDialog.ShowDialog() != true)
            {
                return;
            }

            try
            {
                var t9XFileReader = new T9xFileReader(openFileDialog.FileName);

                // OtpDatas wins when present; Datas is only a fallback.
                if (t9XFileReader.OtpDatas != null && t9XFileReader.OtpDatas.Length != 0)
                {
                    this._t9XPalDataBytes = t9XFileReader.OtpDatas;
                }
                else if (t9XFileReader.Datas != null && t9XFileReader.Datas.Length != 0)
                {
                    // The fallback buffer is Datas shifted right by 8 zero bytes: 0x100 bytes of
                    // Datas give a 0x108-byte array with the data at indexes 8 to 0x107.
                    var temp = new byte[t9XFileReader.Datas.Length + 8];
                    Array.Copy(t9XFileReader.Datas, 0, temp, 8, t9XFileReader.Datas.Length);
                    this._t9XPalDataBytes = temp;
                }
                else
                {
                    // When neither array is filled, the previous file's bytes, info and name stay
                    // in place.
                    MessageBoxService.ShowError(
                        string.Format(MessageTable.ReadXxxFileError, FileType.t9x));

                    return;
                }

                this.T9XInfo = t9XFileReader.GuiInfo;
                this.CanProgram = true;
                this.OpenFileName = openFileDialog.FileName;
            }
            catch (Exception)
            {
                // Any exception while reading clears the info, the flag and the name, so
                // CanProgram stays false until another file loads.
                this.T9XInfo = null;
                this.CanProgram = false;
                this.OpenFileName = string.Empty;
                MessageBoxService.ShowError(string.Format(MessageTable.ReadXxxFileError, FileType.t9x));
            }
        }

        public RelayCommand ProgramT9XCommand
        {
            get
            {
                return this._programT9XCommand ?? (this._programT9XCommand = new RelayCommand(this.ExecuteProgramT9XCommand));
            }
        }

        private void ExecuteProgramT9XCommand()
        {
            // A null device, or one that is not an IOTPDevice, fails this test too.
            if (!(this._device is IOTPDevice usbDevice) || !usbDevice.DeviceExist)
            {
                MessageBoxService.ShowError(MessageTable.DEVICE_NOT_CONNECT);
                return;
            }

            var getOtpDataDevice = this._device as IGetOtpData;
            var eraseWriterConfigDevice = this._device as IEraseWriterConfig;
            // Programming needs both the option-data read and the writer-config erase, plus device
            // support for T9X change.
            if (getOtpDataDevice == null || eraseWriterConfigDevice == null || !this._device.GetDevice().SupportT9XChange)
            {
                MessageBoxService.ShowError(MessageTable.DEVICE_NOT_SUPPORT_OPERATION);
                return;
            }

            if (!usbDevice.GetChip(out var otp).Success)
            {
                MessageBoxService.ShowError(MessageTable.OTP_NOT_FOUND);
                return;
            }

            if (otp.Id != OtpId.PAY7601)
            {
                MessageBoxService.ShowError(string.Format(MessageTable.NotSupportUpdateSensitivity, otp.Id));
                return;
            }

            // The window is borderless, transparent and fully invisible; it is shown modally only
            // to block input to the main window while the read runs.
            var hiddenWindow = new Window
            {
                WindowStyle = WindowStyle.None,
                AllowsTransparency = true,
                Opacity = 0
            };

            IDeviceResult getOtpDataResult = null;
            byte[] otpOptionData = new byte[0];
            var doneEvent = new AutoResetEvent(false);
            var background = new BackgroundWorker();
            background.DoWork += (sender, args) =>
            {
                try
                {
                    getOtpDataResult = getOtpDataDevice.GetOtpData(ReadOptionPalSize, out otpOptionData);
                }
                finally
                {
                    // Signalled in finally so that WaitOne below returns even if GetOtpData
                    // throws.
                    doneEvent.Set();
                }
            };

            background.RunWorkerCompleted += (sender, args) =>
            {
                // RunWorkerCompleted is raised after DoWork ends, even when it threw, so
                // ShowDialog below returns once the read is over.
                hiddenWindow.Close();
            };

            background.RunWorkerAsync();

            //stop main window
            hiddenWindow.ShowDialog();
            doneEvent.WaitOne();

            // The result is still null here when GetOtpData threw or returned null.
            if (getOtpDataResult == null)
            {
                MessageBoxService.ShowError(MessageTable.DEVICE_NOT_CONNECT);
                return;
            }

            if (!getOtpDataResult.Success || otpOptionData == null)
            {
                MessageBoxService.ShowError(getOtpDataResult.Messages);
                return;
            }

            // A null from the event, as when there is no subscriber, is not false, so programming
            // continues.
            var recallResult = RecallWritingTimesEvent?.Invoke(true);
            if (recallResult == false)
            {
                return;
            }

            // T9XInfo must come from a successful open; matrix scan mode is passed as a flag along
            // with the touch-key count.
            var binFile = BinFileManager.GeneratePalFileBinFile(otpOptionData, this._t9XPalDataBytes, this.T9XInfo.ScanMode == ScanMode.Matrix, this.T9XInfo.TouchKeyNumber);
            var configData = new WriterConfigData(binFile)
            {
                EnforceProgram = true
            };

            var deviceResult = usbDevice.Execute(ActionType.Program, OtpId.Unknown, binFile, configData);
            // Runs whether programming succeeded or not, before the result is reported.
            eraseWriterConfigDevice.EraseWriterConfig();

            if (deviceResult.Success)
            {
                MessageBoxService.ShowMessage(MessageTable.WriteOk);
            }
            else
            {
                MessageBoxService.ShowError(deviceResult.Messages);
            }
        }
    }
}
