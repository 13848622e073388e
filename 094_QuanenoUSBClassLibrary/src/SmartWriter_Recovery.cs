using LibUsbDotNet.Main;
using Quaneno.Core;
using Quaneno.USBClassLibrary.Devices.Andes;
using Quaneno.USBClassLibrary.Dialog;
using Quaneno.USBClassLibrary.Progress;
using System;
using System.Threading;

namespace Quaneno.USBClassLibrary
{
    /// <summary>
    /// Smart_Writer USB Device Recovery Class
    /// </summary>
    public class SmartWriter_Recovery : absDeviceBase, IEngineerUpdateFirmware
    {
        /// <summary>
        /// Smart_Writer的NMP裝置唯一成份DLL裝置碼
        /// <para>The Smart_Writer_NMP device only component DLL device code</para>
        /// </summary>
        public static Guid CLASS_ID { get; } = new Guid(0xb2457e47, 0xeba6, 0x42f9, 0x99, 0x0, 0xe5, 0x9d, 0xe8, 0xec, 0xf4, 0xec);

        /// <summary>
        /// 硬體QN燒入時，裝置更新的韌體對應VID屬性值
        /// <para>When the hardware QN is burned in, the VID attribute value</para>
        /// <para>corresponding to the firmware updated by the device</para>
        /// </summary>
        public static int VID { get { return 0x0097; } }

        /// <summary>
        /// 硬體QN燒入時，裝置更新的韌體對應PID屬性值
        /// <para>When the hardware QN is burned in, the PID attribute value</para>
        /// <para>corresponding to the firmware updated by the device</para>
        /// </summary>
        public static int PID { get { return 0x0D01; } }

        /// <summary>
        /// 設定硬體 ID 屬性值
        /// <para>Sets the hardware ID attribute value</para>
        /// </summary>
        public override string HardwareID { get; } = @"VID_0097&PID_0D01";

        /// <summary>
        /// 設定裝置名稱屬性值
        /// <para>Sets the device name attribute value.</para>
        /// </summary>
        public override string DeviceName { get; } = MessageFactory.Replace("SmartWriter_Recovery");

        /// <summary>
        /// 設定裝置類型屬性值
        /// <para>Sets the device type attribute value.</para>
        /// </summary>
        public override DeviceType Type { get; } = DeviceType.UNKNOWN;

        internal LibUsbKernal Kernel { get; } = new LibUsbKernal(VID, PID, ReadEndpointID.Ep01);

        /// <summary>
        /// <para>Smart_Writer的NMP裝置類別，為USB裝置通用類型</para>
        /// <para>Smart_Writer.A.NMP device class, the USB device generic type</para>
        /// </summary>
        public SmartWriter_Recovery(bool autoUpdateFirmware = true) : base(CLASS_ID, autoUpdateFirmware)
        {
        }

        /// <summary>
        /// Smart_Writer OTP共用命令沖銷類別
        /// <para>Smart_Writer OTP shared command svd class</para>
        /// </summary>
        protected absCommonOTPCommand Command { get; set; }

        protected override void OnDeviceAdded(USBDeviceInfo obj)
        {
            Initialize(obj);
            base.OnDeviceAdded(obj);
        }
        /// <summary>
        /// 當USB裝置被移除時
        /// </summary>
        /// <param name="obj">USB裝置資訊</param>
        protected override void OnDeviceRemoved(USBDeviceInfo obj)
        {
            // Reopens the device only while it is still reported present, so its firmware level is
            // refreshed before the base class handles removal.
            if (DeviceExist)
            {
                Initialize(obj);
            }
            base.OnDeviceRemoved(obj);
            // This instance is disposed after every removal, so it is not reused once the device
            // is gone.
            Dispose();
        }

        /// <summary>
        /// Opens the device and builds the OTP command object once; a command that already exists
        /// is kept, so later calls reuse the same command over the one Kernel.
        /// </summary>
        private void Initialize(USBDeviceInfo obj)
        {
            FindDevice();
            
            if (Command == null)
            {
                Command = new Devices.Andes.OTP.NXPOTPCommand(Kernel);
            }
        }

        private void FindDevice()
        {
            Kernel.OpenDevice();

            FirmwareVersion = Kernel.Rev;
        }

        public bool UpdateSmartWriterFirmware()
        {
            return DownloadFirmware(Properties.Resources.smart_writer_a_firmware, true);
        }

        public bool UpdateMCUWriterFirmware()
        {
            return DownloadFirmware(Properties.Resources.mcu_writer_a_firmware, true);
        }

        /// <summary>
        /// Runs the download on a background thread while the upgrade window is shown modally; the
        /// result is read only after the window closes.
        /// </summary>
        internal bool DownloadFirmware(byte[] firmware, bool isShowUI = true)
        {
            bool result = false;
            UpgradeWindow dialog = new UpgradeWindow(this, isShowUI);

            Thread thread = new Thread(() =>
            {
                try
                {
                    // Progress events are marshalled to the dispatcher because the window may only
                    // be updated from its own thread.
                    ProgressValueChanged += (e) =>
                    {
                        Dispatcher.Invoke(new Action<ProgressEventArgs>(dialog.ChangedValue), e);
                    };
                    result = DownloadFirmware(firmware);
                }
                finally
                {
                    dialog.Success = result;
                    Dispatcher.BeginInvoke(new System.Action(dialog.Close));
                }
            })
            {
                // Background thread, so a stalled download cannot keep the process alive; the
                // caller's cultures are copied so messages use the same language.
                IsBackground = true,
                CurrentCulture = Thread.CurrentThread.CurrentCulture,
                CurrentUICulture = Thread.CurrentThread.CurrentUICulture
            };

            // The worker starts only once the window has its native handle, so progress and Close
            // calls never reach a window that is not yet shown.
            dialog.SourceInitialized += (sender, args) =>
            {
                thread.Start();
            };

            dialog.ShowDialog();

            return result;
        }

        /// <summary>
        /// Reports simulated progress while the device works, since the download itself reports
        /// nothing here.
        /// </summary>
        private bool DownloadFirmware(byte[] firmware)
        {
            USBProgressHandle progressHandler = new USBProgressHandle(Handle, DownloadStatus.Download_Firmware);
            int progress = 0;
            // Every 50 ms progress goes up by one and is reported only below 100, so it stops at
            // 99 after about 5 s until real completion sets 100.
            var timer = new Timer((sender) =>
            {
                if (++progress < 100)
                {
                    progressHandler.ProgressChange(progress);
                }
            }, null, 0, 50);

            try
            {   
                // Each step runs only if the previous one succeeds: device present, image
                // transferred, then update command sent.
                if (DeviceExist &&
                    Command.DownloadSysBackupFile(firmware, new NullProgressHandler()) &&
                    Command.FirmwareUpdate())
                {
                    // Waits before reopening so the device has time to restart on the new firmware
                    // and FirmwareVersion shows the new level.
                    Thread.Sleep(800);
                    FindDevice();
                    progressHandler.ProgressChange(progress = 100);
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
                // Stops the timer before disposing it so no further simulated ticks are reported
                // after the result is known.
                timer.Change(-1, 0);
                timer.Dispose();
            }
        }

        /// <summary>
        /// An engineer-supplied image goes through the same windowed download as the bundled
        /// images.
        /// </summary>
        public bool EngineerUpdateFirmware(byte[] firmwareData)
        {
            return DownloadFirmware(firmwareData, true);
        }
    }
}
