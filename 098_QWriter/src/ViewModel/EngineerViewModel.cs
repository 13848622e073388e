/*
 * Backs the engineer tool window. It holds the title and a flag, read from the device when the
 * view model is built, that says whether SPI flash can be read. It exposes commands that are
 * created on first use, and each one opens a dialog or runs a device job. The SPI flash list
 * command first fills SpiFlashInfo from the flash manager, then passes this view model to the list
 * view as its data. Reading SPI flash runs the device upload on a BackgroundWorker while a modal
 * progress window blocks, then writes the bytes to the file the user chose.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Threading;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Win32;
using Quaneno.Core;
using Quaneno.Gui;
using Quaneno.QFile;
using Quaneno.QWriter.Core;
using Quaneno.Tools;
using Quaneno.USBClassLibrary;
using Q_Writer.Core;
using Q_Writer.Model;
using Q_Writer.Properties;
using Q_Writer.View;
using Quaneno.Web.Plugin.View;

namespace Q_Writer.ViewModel
{
    public class EngineerViewModel : ViewModelBase
    {
        /// <summary>
        /// Writer wrapper given at construction. When flash is read, its Device is tested for
        /// IGetSPIFlash.
        /// </summary>
        readonly IWriter_Device _device;

        /// <summary>
        /// A releaseMode of "Beta" gives the title "Engineer Tool (Beta)". SupportReadSpiFlash is
        /// read from the device once here and is not refreshed afterwards.
        /// </summary>
        internal EngineerViewModel(IWriter_Device device, string releaseMode)
        {
            Title = $"Engineer Tool ({releaseMode})";
            _device = device;
            SupportReadSpiFlash = device.SupportReadSPIFlashData;
        }

        private string _title;
        public string Title
        {
            get { return _title; }
            set
            {
                if (_title == value)
                    return;
                _title = value;
                RaisePropertyChanged("Title");
            }
        }

        private bool _supportReadSpiFlash;
        public bool SupportReadSpiFlash
        {
            get { return _supportReadSpiFlash; }
            set
            {
                if (_supportReadSpiFlash == value)
                    return;
                _supportReadSpiFlash = value;
                RaisePropertyChanged("SupportReadSpiFlash");
            }
        }

        private RelayCommand _openOtpListCommand;
        public RelayCommand OpenOtpListCommand
        {
            get
            {
                // Each command getter builds its RelayCommand on first access and returns the
                // cached instance after that.
                return _openOtpListCommand ?? (_openOtpListCommand = new RelayCommand(() =>
                {
                    var supportOtpView = new SupportOtpListView(new SupportChipListViewModel());
                    supportOtpView.ShowDialog();
                }));
            }
        }

        private List<SpiFlashInfo> _spiFlashInfo = new List<SpiFlashInfo>();
        public List<SpiFlashInfo> SpiFlashInfo
        {
            get { return _spiFlashInfo; }
            set
            {
                if (_spiFlashInfo == value)
                    return;
                _spiFlashInfo = value;
                RaisePropertyChanged("SpiFlashInfo");
            }
        }

        private RelayCommand _openSpiFlashListCommand;
        public RelayCommand OpenSpiFlashListCommand
        {
            get
            {
                return _openSpiFlashListCommand ?? (_openSpiFlashListCommand = new RelayCommand(() =>
                {
                    // The list is filled before the view is created, because the view takes this
                    // instance and shows its SpiFlashInfo.
                    CreateSpiFlashList();
                    var supportSpiFlashListView = new SupportSpiFlashListView(this);
                    supportSpiFlashListView.ShowDialog();
                }));
            }
        }

        /// <summary>
        /// Builds one display row per flash entry and skips entries that lack Company or
        /// Description. IDs use four uppercase hex digits, so ID0 0xEF becomes "0x00EF". ByteMode
        /// is its default text with a "0x" prefix. Rows are added to the current list in place, so
        /// the setter and its change notice are not used.
        /// </summary>
        private void CreateSpiFlashList()
        {
            foreach (var spiFlashInfo in SPIFlashManager.GetAllSpiFlashes())
            {
                if (string.IsNullOrEmpty(spiFlashInfo.Company) || string.IsNullOrEmpty(spiFlashInfo.Description))
                    continue;
                var info = new SpiFlashInfo()
                {
                    Company = spiFlashInfo.Company,
                    Name = spiFlashInfo.Description,
                    ID0 = $"0x{spiFlashInfo.ID0:X4}",
                    ID1 = $"0x{spiFlashInfo.ID1:X4}",
                    Rom = UIHelper.FormatSize(spiFlashInfo.ROM),
                    SupportQuadMode = spiFlashInfo.SupportQuadMode,
                    Revision = spiFlashInfo.Revision.ToString(),
                    ByteMode = $"0x{spiFlashInfo.ByteMode}",
                    EraseSize = UIHelper.FormatSize(spiFlashInfo.EraseSize)
                };
                this.SpiFlashInfo.Add(info);
            }
        }


        private RelayCommand _cpDeviceIdCommand;
        public RelayCommand CpDeviceIdCommand
        {
            get
            {
                return _cpDeviceIdCommand ??
                       (_cpDeviceIdCommand = new RelayCommand(ExecuteCpDeviceIdCommand));
            }
        }

        void ExecuteCpDeviceIdCommand()
        {
            var window = new CPDeviceIDView();
            window.ShowDialog();
        }

        private RelayCommand _readSpiFlashCommand;

        
        public RelayCommand ReadSPIFlashCommand
        {
            get
            {
                return _readSpiFlashCommand ??
                       (_readSpiFlashCommand = new RelayCommand(ExecuteReadSPIFlashCommand));
            }
        }

        void ExecuteReadSPIFlashCommand()
        {
            // Both the IGetSPIFlash interface and the SupportReadSPIFlashData flag are required.
            // If either is missing, the unsupported-operation error is shown.
            var getSPIFlashDevice = _device.Device as IGetSPIFlash;
            if (getSPIFlashDevice == null || !_device.SupportReadSPIFlashData)
            {
                MessageBoxService.ShowError(MessageTable.DEVICE_NOT_SUPPORT_OPERATION);
                return;
            }
            var saveFileDialog = new SaveFileDialog();
            // Cancelling the dialog returns before any device access.
            if (saveFileDialog.ShowDialog() == false)
                return;
            var internet = new InternetConnecting(true);
            // result and spiData are assigned on the worker thread and read in the completed
            // handler, which runs only after DoWork has finished.
            IDeviceResult result = null;
            byte[] spiData = new byte[] { };
            var worker = new BackgroundWorker();
            worker.DoWork += (sender, args) => {
                result = getSPIFlashDevice.UploadSpiFlashData(out spiData);
            };
            worker.RunWorkerCompleted += (sender, args) =>
            {
                // The handler closes the modal window first, which lets ShowDialog below return.
                // args.Error is checked before result because result stays null when the upload
                // throws.
                internet.Close();
                if (args.Error != null)
                {
                    MessageBoxService.ShowError(args.Error.Message);
                    return;
                }
                if (!result.Success)
                {
                    MessageBoxService.ShowError(result.Messages);
                    return;
                }
                File.WriteAllBytes(saveFileDialog.FileName, spiData);
                MessageBoxService.ShowMessage("Upload data OK.");
            };
            // The worker must start before ShowDialog, since ShowDialog blocks this call until the
            // completed handler closes the window.
            worker.RunWorkerAsync();
            internet.ShowDialog();
        }

        private RelayCommand _firmwareMd5Command;

        /// <summary>
        /// Gets the FirmwareMd5Command.
        /// </summary>
        public RelayCommand FirmwareMd5Command
        {
            get
            {
                return _firmwareMd5Command ?? (_firmwareMd5Command = new RelayCommand(ExecuteFirmwareMd5Command)); 
            }
        }

        private void ExecuteFirmwareMd5Command()
        {
            var firmwareM5dCheckView = new FirmwareM5dCheckView();
            firmwareM5dCheckView.ShowDialog();
        }

        private RelayCommand _chipConfigTableCommand;
        public RelayCommand ChipConfigTableCommand
        {
            get
            {
                return _chipConfigTableCommand ?? (_chipConfigTableCommand = new RelayCommand(() =>
                {
                    var viewModel = new ChipConfigTableViewModel();
                    DialogService.ShowDialog<ChipConfigTableView>(this, viewModel, true);
                }));
            }
        }
    }
}
