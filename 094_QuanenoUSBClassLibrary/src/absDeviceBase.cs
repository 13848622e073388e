using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using Quaneno.Core;

namespace Quaneno.USBClassLibrary
{
    /// <summary>
    /// Base of every USB device: follows the plug and play list of DeviceManager for its device
    /// class (and hardware ID, when one is given), so DeviceExist is true while such a device is
    /// attached, and hands arrivals and removals to OnDeviceAdded and OnDeviceRemoved on the thread
    /// that created it. Progress reported to Handle is raised as ProgressValueChanged.
    /// </summary>
    public abstract class absDeviceBase : IDevice, IDisposable
    {
        private DeviceStatus status = DeviceStatus.Disconnect;

        private bool disposed;

        protected absDeviceBase(Guid classId, bool autoUpdateFirmware)
        {
            this.ClassId = classId;
            this.AutoUpdateFirmware = autoUpdateFirmware;
            this.Dispatcher = Dispatcher.CurrentDispatcher;
            this.Handle = new RelayProgressHandler((progress, userState) =>
                this.OnProgressValueChanged(userState is DownloadStatus downloadStatus ? downloadStatus : DownloadStatus.Prepare, progress, progress));

            DeviceManager.DeviceAdded += this.DeviceManager_DeviceAdded;
            DeviceManager.DeviceRemved += this.DeviceManager_DeviceRemoved;

            // A device that is already attached is taken up as if it had just arrived.
            var attached = this.AttachedDevices().FirstOrDefault();
            if (attached != null)
            {
                this.OnDeviceAdded(attached);
            }
        }

        /// <summary>
        /// The device class this device is found by.
        /// </summary>
        internal Guid ClassId { get; }

        /// <summary>
        /// When set, only devices whose hardware ID contains this text are taken, e.g.
        /// "VID_0097&amp;PID_FF0C".
        /// </summary>
        public virtual string HardwareID { get; } = null;

        public abstract string DeviceName { get; }

        public abstract DeviceType Type { get; }

        public bool DeviceExist => this.AttachedDevices().Any();

        public int FirmwareVersion { get; protected set; }

        public DeviceStatus Status
        {
            get => this.status;
            protected set
            {
                if (this.status != value)
                {
                    this.status = value;
                    this.StatusChanged?.Invoke(this, value);
                }
            }
        }

        internal bool AutoUpdateFirmware { get; }

        /// <summary>
        /// The dispatcher of the thread that created the device; dialogs are driven through it.
        /// </summary>
        public Dispatcher Dispatcher { get; }

        /// <summary>
        /// Takes progress with the download stage as user state and raises ProgressValueChanged.
        /// </summary>
        internal IProgressHandler Handle { get; }

        public event ProgressValueEventHandle ProgressValueChanged;

        public event StatusEventHandle StatusChanged;

        public event Func<MessageCode, string, bool> DeviceMessageEvent;

        protected virtual void OnDeviceAdded(USBDeviceInfo obj)
        {
            this.Status = DeviceStatus.Ready;
        }

        protected virtual void OnDeviceRemoved(USBDeviceInfo obj)
        {
            if (!this.DeviceExist)
            {
                this.Status = DeviceStatus.Disconnect;
            }
        }

        protected void OnProgressValueChanged(DownloadStatus status, int statusValue, int totalValue)
        {
            this.ProgressValueChanged?.Invoke(new ProgressEventArgs(status, statusValue, totalValue));
        }

        /// <summary>
        /// Asks the listener of DeviceMessageEvent; false when nobody listens.
        /// </summary>
        protected bool ShowDeviceMessageEvent(MessageCode code, string message)
        {
            return this.DeviceMessageEvent?.Invoke(code, message) ?? false;
        }

        protected IDeviceResult CreateDeviceResult(MessageCode code, bool isSuccess = false)
        {
            return new DeviceResult(code, this.DeviceName, isSuccess);
        }

        protected IOTPDeviceResult CreateOtpDeviceResult(MessageCode code, Otp otp, bool isSuccess = false)
        {
            return new OTPDeviceResult(code, this.DeviceName, otp, isSuccess);
        }

        /// <summary>
        /// The device paths of the attached devices of this kind.
        /// </summary>
        protected List<object> GetDevicePath()
        {
            return this.AttachedDevices().Select(info => (object)info.DevicePath).ToList();
        }

        /// <summary>
        /// Stops following the plug and play list; the device no longer sees arrivals or removals.
        /// </summary>
        public void Dispose()
        {
            if (this.disposed)
            {
                return;
            }
            this.disposed = true;
            DeviceManager.DeviceAdded -= this.DeviceManager_DeviceAdded;
            DeviceManager.DeviceRemved -= this.DeviceManager_DeviceRemoved;
        }

        private IEnumerable<USBDeviceInfo> AttachedDevices()
        {
            var devices = DeviceManager.Devices;
            if (devices == null || !devices.TryGetValue(this.ClassId, out var list))
            {
                return Enumerable.Empty<USBDeviceInfo>();
            }
            return list.Values.Where(this.IsMine).ToList();
        }

        private bool IsMine(USBDeviceInfo info)
        {
            if (info == null || info.ClassID != this.ClassId)
            {
                return false;
            }
            return string.IsNullOrEmpty(this.HardwareID)
                || (info.HardwareID ?? string.Empty).IndexOf(this.HardwareID, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private void DeviceManager_DeviceAdded(USBDeviceInfo obj)
        {
            if (this.IsMine(obj))
            {
                this.OnDeviceAdded(obj);
            }
        }

        private void DeviceManager_DeviceRemoved(USBDeviceInfo obj)
        {
            if (this.IsMine(obj))
            {
                this.OnDeviceRemoved(this.AttachedDevices().FirstOrDefault() ?? obj);
            }
        }
    }
}
