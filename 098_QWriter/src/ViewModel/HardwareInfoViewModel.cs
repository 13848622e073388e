/*
 * Backs a hardware info dialog. The constructor joins each device's hardware info lines into one
 * DeviceInfo text, and engineer mode shows the read-config button. OkCommand closes the dialog by
 * setting DialogResult true. ReadDeviceConfigCommand reads the active device's configuration and
 * opens a config dialog listing its items.
 */
using GalaSoft.MvvmLight;
using Quaneno.QWriter.Core;
using Quaneno.QWriter.Core.Factory;
using System.Collections.Generic;
using GalaSoft.MvvmLight.Command;
using Quaneno.USBClassLibrary;
using Q_Writer.Model;
using Q_Writer.View;

namespace Q_Writer.ViewModel
{
    public class HardwareInfoViewModel : ViewModelBase
    {
        private readonly IDevice _activeDevice;

        /// <summary>
        /// Starts as null; only ExecuteOkCommand sets it, and always to true.
        /// </summary>
        private bool? _dialogResult;
        private string _deviceInfo;
        private bool _showReadDeviceConfig;

        private RelayCommand _oKCommand;
        private RelayCommand _readDeviceConfigCommand;

        public HardwareInfoViewModel(IDevice activeDevice, IEnumerable<IDevice> devices, bool showFdb, bool engineerMode)
        {
            this._activeDevice = activeDevice;
            this.ShowDeviceInfo(devices, showFdb);

            if (engineerMode)
            {
                this.ShowReadDeviceConfig = true;
            }
        }

        public bool? DialogResult
        {
            get { return this._dialogResult; }
            set
            {
                // Unlike DeviceInfo, this setter raises the notification on every set, even when
                // the value is unchanged.
                _dialogResult = value;
                this.RaisePropertyChanged("DialogResult");
            }
        }

        public string DeviceInfo
        {
            get { return this._deviceInfo; }
            set
            {
                if (this._deviceInfo == value)
                {
                    return;
                }
                this._deviceInfo = value;
                this.RaisePropertyChanged("DeviceInfo");
            }
        }

        public bool ShowReadDeviceConfig
        {
            get { return _showReadDeviceConfig; }
            set
            {
                _showReadDeviceConfig = value;
                this.RaisePropertyChanged("ShowReadDeviceConfig");
            }
        }

        private void ShowDeviceInfo(IEnumerable<IDevice> devices, bool showFdb)
        {
            foreach (IDevice device in devices)
            {
                // DeviceInfo starts null, and string concatenation treats null as empty, so the
                // first device begins the text. Each device adds its lines joined with CRLF,
                // followed by a separator line; with no devices the text stays null.
                this.DeviceInfo += string.Join("\r\n", DeviceFactory.GetDevice(device).HardwareInfo(showFdb));
                this.DeviceInfo += "\r\n================================\r\n";
            }
        }

        public RelayCommand OkCommand
        {
            // The command is created on the first read and reused afterwards.
            get { return this._oKCommand ?? (this._oKCommand = new RelayCommand(this.ExecuteOkCommand)); }
        }

        private void ExecuteOkCommand()
        {
            this.DialogResult = true;
        }

        public RelayCommand ReadDeviceConfigCommand
        {
            get { return this._readDeviceConfigCommand ?? (this._readDeviceConfigCommand = new RelayCommand(this.ExecuteReadDeviceConfigCommand)); }
        }

        /// <summary>
        /// Checks run in order: the device must be present and connected, then it must support
        /// reading its config. Each failed check shows a message and stops. A failed read shows the
        /// device messages; otherwise the items open in a DeviceConfigView dialog owned by this
        /// view model.
        /// </summary>
        private void ExecuteReadDeviceConfigCommand()
        {
            if (this._activeDevice == null || !this._activeDevice.DeviceExist)
            {
                MessageBoxService.ShowMessage(MessageTable.DEVICE_NOT_CONNECT);
                return;
            }

            IReadDeviceConfig readDeviceConfig = this._activeDevice as IReadDeviceConfig;

            if (readDeviceConfig == null)
            {
                MessageBoxService.ShowMessage("這個裝置不支援這個功能");
                return;
            }

            {
                IDeviceResult deviceResult;
                IDeviceConfigData deviceConfigData;
                deviceResult = readDeviceConfig.ReadDeviceConfig(out deviceConfigData);

                if (!deviceResult.Success)
                {
                    MessageBoxService.ShowError(deviceResult.Messages);
                    return;
                }

                var configItemList = deviceConfigData.GetConfigDetailItems();
                var arg = new DeviceConfigViewModel(this._activeDevice.DeviceName, configItemList);
                DialogService.ShowDialog<DeviceConfigView>(this, arg, true);
            }
        }
    }
}
