/*
 * Drives one USB writer model, found by a fixed hardware ID, through device arrival and removal
 * and a confirmed firmware update. Arrival builds or refreshes a kernel, reads the firmware
 * version and binds one OTP command object to that kernel. An update asks the user for
 * confirmation first. It then shows a modal progress window, and once the window is initialised a
 * background thread sends the embedded firmware. A timer raises progress on its own while the
 * device works, and the worker closes the window when it finishes.
 */
using Quaneno.Core;
using Quaneno.USBClassLibrary.Dialog;
using Quaneno.USBClassLibrary.Progress;
using Quaneno.USBClassLibrary.USBClassBase;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Quaneno.USBClassLibrary.Properties;

namespace Quaneno.USBClassLibrary
{
    public class SmartWriterA_Old : absDeviceBase, IUpdateFirmware
    {
        public static Guid CLASS_ID { get; } = new Guid("c699b192-c510-4b64-9e5d-477ae1745a66");
        public override string HardwareID { get; } = "VID_0097&PID_FF01";
        public override string DeviceName { get; } = MessageFactory.Replace(EnumEx.GetDescription(DeviceType.SMART_WRITER_VERA));
        public override DeviceType Type { get; } = DeviceType.SMART_WRITER_VERA_Old;

        public SmartWriterA_Old(bool autoUpdateFirmware = true) : base(CLASS_ID, autoUpdateFirmware)
        {

        }

        internal IUsbKernal Kernel { get; set; }

        internal absCommonOTPCommand Command { get; set; }

        protected override void OnDeviceAdded(USBDeviceInfo obj)
        {
            // Initialize runs before the base handler, so Kernel, FirmwareVersion and Command are
            // already set when base arrival handling runs.
            Initialize(obj);
            base.OnDeviceAdded(obj);
        }

        protected override void OnDeviceRemoved(USBDeviceInfo obj)
        {
            // Kernel info is refreshed only while DeviceExist is still true, and the instance is
            // disposed after base removal handling.
            if (DeviceExist) Initialize(obj);
            base.OnDeviceRemoved(obj);
            Dispose();
        }

        private void Initialize(USBDeviceInfo obj)
        {
            // One kernel object is kept and reused, so later arrivals only replace its Info.
            if (Kernel == null)
            {
                Kernel = new USBKernel(obj);
            }
            else Kernel.Info = obj;

            FirmwareVersion = Kernel.GetFirmwareVersion();

            // Command is built once against the kernel object, which stays the same instance
            // across refreshes.
            if (Command == null)
            {
                Command = new SmartWriterA_Old_Command(Kernel);
            }
            // Each Initialize call with auto update enabled shows the confirmation prompt,
            // including calls made from the removal path.
            if (AutoUpdateFirmware) UpdateFirmware(true);
        }
        public bool UpdateFirmware(bool isShowUI = true)
        {
            return UpdateFirmwareProcess(isShowUI);
        }

        public bool ManualUpdateFirmware(bool isShowUI = true)
        {
            return UpdateFirmwareProcess(isShowUI);
        }

        private bool UpdateFirmwareProcess(bool isShowUI = true)
        {
            String version = string.Empty;
            // Both checks run, so a name containing both markers ends with "3.20"; a name matching
            // neither leaves the version empty.
            if (ProductName().Contains("Q-Writer")) version = "5.60";
            if (ProductName().Contains("MP3-Like")) version = "3.20";
            // Any answer other than Yes returns false before the device is touched.
            if (MessageBox.Show(MessageFactory.GetMessage(MessageCode.SMART_WRITER_WIN10, ProductName(), version),
                DeviceName, MessageBoxButton.YesNo, MessageBoxImage.Asterisk) != MessageBoxResult.Yes)
            {
                return false;
            }
            return DownloadFirmware(Properties.Resources.smart_writer_a_firmware, isShowUI);
        }

        internal bool DownloadFirmware(byte[] firmware, bool isShowUI = true)
        {
            bool result = false;

            UpgradeWindow dialog = new UpgradeWindow(this, isShowUI);
            Thread thread = new Thread(() =>
            {
                try
                {
                    // Progress is raised on worker or timer threads, so it is marshalled to the
                    // dialog through the dispatcher.
                    ProgressValueChanged += e =>
                    {
                        Dispatcher.Invoke(new Action<ProgressEventArgs>(dialog.ChangedValue), e);
                    };
                    result = DownloadFirmware(firmware);
                }
                finally
                {
                    // Success is set before Close is posted, so the dialog sees the final outcome.
                    dialog.Success = result;
                    Dispatcher.BeginInvoke(new System.Action(dialog.Close));
                }

            })
            { IsBackground = true, CurrentCulture = Thread.CurrentThread.CurrentCulture, CurrentUICulture = Thread.CurrentThread.CurrentUICulture };

            // The worker starts only once the window exists, which lets its posted Close reach the
            // window. ShowDialog blocks until that Close.
            dialog.SourceInitialized += (sender, args) =>
            {
                thread.Start();
            };

            dialog.ShowDialog();
            return result;
        }

        private bool DownloadFirmware(byte[] firmware)
        {
            USBProgressHandle handle = new USBProgressHandle(Handle, DownloadStatus.Download_Firmware);
            int progress = 0;
            Timer timer = new Timer(sender =>
            {
                // At 50 ms per tick, progress reaches 99 after about 4.95 s and stays there. Only
                // the success path sets 100.
                if (++progress < 100) handle.ProgressChange(progress);
            }, null, 0, 50);

            try
            {
                // Short-circuiting skips FirmwareUpdate when the device is gone or the download
                // fails. Exceptions also yield false.
                if (DeviceExist && Command.DownloadSysBackupFile(firmware, new NullProgressHandler()) &&
                    Command.FirmwareUpdate())
                {
                    Thread.Sleep(800);
                    handle.ProgressChange(progress = 100);
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                // Callbacks are stopped before disposal so no further progress is reported.
                timer.Change(-1, 0);
                timer.Dispose();
            }
        }

        private static string ProductName()
        {
            AssemblyProductAttribute productAttribute = (AssemblyProductAttribute)Attribute.GetCustomAttribute(System.Reflection.Assembly.GetEntryAssembly() ?? System.Reflection.Assembly.GetCallingAssembly(), typeof(AssemblyProductAttribute));
            // A missing attribute or a null product yields an empty string.
            return productAttribute != null ? MessageFactory.Replace(productAttribute.Product ?? string.Empty) : string.Empty;
        }
    }

    class SmartWriterA_Old_Command : absCommonOTPCommand
    {
        internal override int Timeout => -1;
        /// <summary>
        /// A new empty table on each access means no device codes map to messages.
        /// </summary>
        internal override Dictionary<int, MessageCode> MessageCodeTable => new Dictionary<int, MessageCode>();

        internal SmartWriterA_Old_Command(IUsbKernal usbKernal) : base(usbKernal)
        {

        }

    }
}
