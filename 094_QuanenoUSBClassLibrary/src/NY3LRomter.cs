/*
 * Drives one USB programmer for NY3L chips. It follows the device through add and remove notices,
 * burns bin files into a detected chip, compares chip contents with a bin file, and upgrades the
 * programmer's own FPGA image and firmware. Download and BinCompare share one order: claim the
 * kernel's download flag, connect, read the chip ID, build a byte image for that chip, run the
 * command steps, set the LED by outcome, then disconnect and release the flag in a finally block.
 * The UI entry points run the work on a background task or thread behind a modal progress window,
 * and start it only once the window's source is initialized.
 */
using System;
using System.Threading;
using System.Windows;
using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.USBClassLibrary.Dialog;
using Quaneno.USBClassLibrary.NYDevices.OTP.Command;
using Quaneno.USBClassLibrary.Progress;
using Quaneno.USBClassLibrary.USBClassBase;
using Quaneno.USBClassLibrary.Util;
using MessageBox = System.Windows.MessageBox;

namespace Quaneno.USBClassLibrary
{
    public class NY3LRomter : absDeviceBase,IRomterDevice, IBinCompareableDevice, IDownloadabledDevice, IFpgaDevice, IUpdateFirmware,IEVDevice
    {
        #region 配置信息
        /// <summary>
        /// Handed to the base class in the constructor to identify this device class.
        /// </summary>
        public static Guid CLASS_ID { get; } = new Guid("BA88ECCF-A50C-4238-BB6D-DDBC3CF0E125");

        /// <summary>
        /// UpdateFirmware compares the version read from the device against this value.
        /// </summary>
        public static int CURRENT_FIRMWARE => 4;

        public static ulong CURRENT_DRIVER => 281474976710659;
        #endregion

        public NY3LRomter(bool autoUpdateFirmware = true) : base(NY3LRomter.CLASS_ID, autoUpdateFirmware)
        {
        }

        protected override void OnDeviceAdded(USBDeviceInfo obj)
        {
            // Initialize runs before the base handler, so Kernel, FirmwareVersion and com are
            // already set when the base handling runs.
            Initialize(obj);
            base.OnDeviceAdded(obj);
        }

        protected override void OnDeviceRemoved(USBDeviceInfo obj)
        {
            // Re-initializes only while DeviceExist still reports a device; with none, Kernel and
            // com keep their last values.
            if (this.DeviceExist)
            {
                Initialize(obj);
            }

            base.OnDeviceRemoved(obj);
        }

        /// <summary>
        /// Reuses an existing USBKernel by swapping its Info, so com, which was built on that
        /// kernel, stays valid, and the command object is created once. The firmware version is
        /// read on every call, and with AutoUpdateFirmware set an upgrade may run, which shows a
        /// modal window through UpdateFirmware.
        /// </summary>
        private void Initialize(USBDeviceInfo obj)
        {
            if (Kernel == null)
            {
                Kernel = new USBKernel(obj);
            }
            else
            {
                Kernel.Info = obj;
            }

            FirmwareVersion = Kernel.GetFirmwareVersion();

            if (com == null)
            {
                com = new CSIOTPCommand_NY3LRomter(Kernel);
            }

            if (AutoUpdateFirmware)
            {
                UpdateFirmware();
            }
        }

        public override string DeviceName { get; } = Quaneno.Util.EnumEx.GetDescription(DeviceType.ROMTER_NY3L);

        public override DeviceType Type => DeviceType.ROMTER_NY3L;


        private CSIOTPCommand_NY3LRomter com { get; set; }

        private USBKernel Kernel { get; set; }

        //设置为WinUSB其他都不要弄了
        public bool ChangeDriver(string inf)
        {
            return Kernel.ChangeDriver(inf);
        }

        /// <summary>
        /// 烧录
        /// </summary>
        /// <param name="path"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        public IDeviceResult Download(string path, object obj)
        {
            // Shared by the window, which can cancel, and the task, whose token also flows into
            // the download.
            var source = new CancellationTokenSource();
            var downloadWindow = new DownloadWindow(this, obj, true,source);
            // This is the result returned if the task never assigns one.
            IDeviceResult result = CreateDeviceResult(MessageCode.DOWNLOAD_FAIL);

            // The task runs on a pool thread, which does not carry the caller's culture, so the
            // culture is captured here and applied inside the task.
            var culture = Thread.CurrentThread.CurrentCulture;
            var t = new System.Threading.Tasks.Task(() =>
            {
                try
                {
                    Thread.CurrentThread.CurrentCulture = culture;
                    Thread.CurrentThread.CurrentUICulture = culture;
                    // Progress arrives on the worker thread, so it is marshalled to the window's
                    // dispatcher, because ChangedValue updates that window.
                    this.ProgressValueChanged += delegate (ProgressEventArgs e)
                    {
                        downloadWindow.Dispatcher.Invoke(new Action<ProgressEventArgs>(downloadWindow.ChangedValue), e);
                    };
                    result = Download(path, source.Token);
                }
                catch
                {
                    result = CreateDeviceResult(MessageCode.DOWNLOAD_FAIL);
                }
                finally
                {
                    // Closing in finally ends ShowDialog on every path, which lets the method
                    // return result.
                    downloadWindow.Dispatcher.Invoke(new System.Action(downloadWindow.EnforceClose));
                }
                
            },source.Token);
            // The task starts only after the window has a handle, so its dispatcher can take
            // progress and the close call.
            downloadWindow.SourceInitialized += delegate (object sender, EventArgs args)
            {
                t.Start();
            };
        
            // Blocks until the task closes the window, so result is read after the work has
            // finished.
            downloadWindow.ShowDialog();
            return result;
        }

        public IDeviceResult Download(string path,CancellationToken cancellationToken = default(CancellationToken))
        {
            // On a read failure, the file result is turned into a device result that names this
            // device.
            BinFileResult file = BinFileManager.Read(path);
            if (file.IsReadOk)
            {
                // The token goes inside the config object that is passed to the buffer-based
                // overload.
                return Download(file.BinFile, new WriterConfigData(file.BinFile, cancellationToken)); ;
            }
            return BinFileFactory.CreateDeviceResult(file,this.DeviceName);
        }

        /// <summary>
        /// The programmer's commands hold no FPGA version read, as on the OTP writer.
        /// </summary>
        public IDeviceResult ReadFpgaVersion(out int version)
        {
            // Callers get version 0 and a FAIL result without any device traffic.
            version = 0;
            return CreateDeviceResult(MessageCode.FAIL, false);
        }

        public bool HasEvChip
        {
            get
            {
                // Probes the hardware on every read, claiming the download flag and connecting, so
                // it is false while another operation holds the device.
                return GetEvType(out Ev ev).Success;
            }
        }

        public IDeviceResult Download(IBinFile binFile,ConfigData config)
        {
            if (binFile == null)
            {
                return CreateDeviceResult(MessageCode.BIN_FILE_ERROR);
            }

            if (!DeviceExist)
            {
                return CreateDeviceResult(MessageCode.DEVICE_DISCONNECT);
            }

            // Cancellation is checked only here, before the device is claimed; a config that is
            // not ICancelConfigData counts as not cancelled.
            if ((config as ICancelConfigData)?.Token.IsCancellationRequested ?? false)
            {
                return CreateDeviceResult(MessageCode.CANCEL);
            }

            // Claims sole use of the device. Every later return sits inside the try, so the
            // finally always releases the flag.
            if (!this.Kernel.Setup_Download_Flag())
            {
                return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY);
            }

            try
            {
                if (!com.Connect())
                {
                    /*如果失败了, 返回 MessageCode.RESET_FAIL, 提示 爆光板复位失败 */
                    return CreateDeviceResult(MessageCode.RESET_FAIL);
                } 
                // Clears the LED left from an earlier run before this run sets the result LED.
                com.LED_Clean();
                
                Ev chip = GetChipID();
                if (chip.Id == EvId.UNKNOWN) 
                {
                    this.SetLED(false);
                    return CreateDeviceResult(MessageCode.COB_NOT_FOUND);
                }
                
                // Builds the image for the detected chip; a failure goes through the bin factory's
                // own result mapping.
                BinBufferResult res = BinFileFactory.GetBuffer(chip, binFile, config, out IBuffer buffer);
                if (!res.Ok)
                {
                    this.SetLED(false);
                    return BinFileFactory.CreateDeviceResult(res, DeviceName, this.DeviceName);
                }

                // Copies the IBuffer into a plain array, because the erase, write and verify
                // commands take byte[].
                byte[] data = new byte[buffer.Length];
                for(int i = 0; i < data.Length; ++i) 
                {
                    data[i] = buffer[i];
                }

                // Each step reports into its own slice of one bar: erase 0–33, write 34–66, verify
                // 66–100, so the bar crosses the whole range once per download.
                USBProgressHandle progressHandle = new USBProgressHandle(new RangeProgressHandler(this.Handle, 0, 33),DownloadStatus.Erase);
                // Erase gets the image length in bytes, not a whole-chip size.
                if (!com.Erase(chip.CommandId, data.Length,progressHandle)) 
                {
                    this.SetLED(false);
                    return CreateDeviceResult(MessageCode.ERASE_FAIL);
                }

                progressHandle = new USBProgressHandle(new RangeProgressHandler(this.Handle, 34, 66), DownloadStatus.Download);
                if (!com.Write(chip.CommandId, data,progressHandle)) 
                {
                    this.SetLED(false);
                    return CreateDeviceResult(MessageCode.DOWNLOAD_FAIL);
                }
                
                progressHandle = new USBProgressHandle(new RangeProgressHandler(this.Handle, 66, 100), DownloadStatus.Verify);
                if (!com.Verify(chip.CommandId, data, progressHandle)) 
                {
                    this.SetLED(false);
                    return CreateDeviceResult(MessageCode.VERIFY_ERROR);
                }

                // The OK LED lights only after verify passes; every failure after chip detection
                // lights the fail LED.
                this.SetLED(true);
                return CreateDeviceResult(MessageCode.DOWNLOAD_SUCCESS, isSuccess:true);     
            }
            finally
            {
                /*send UNSELECT command. Do not show if failed */
                com.Disconnect();
                // Released after Disconnect, so no other operation can claim the device while it
                // is still connected.
                this.Kernel.Cancel_Download_Flag();
            }
        }

        /// <summary>
        /// Tells two failures apart: no Ev object gives COB_NOT_FOUND, while an Ev of unknown
        /// family gives the NY3L-specific code. The LED is never touched, and ev may be set even
        /// when the result is a failure.
        /// </summary>
        public IDeviceResult GetEvType(out Ev ev)
        {

            ev = null;
            if (!this.DeviceExist) 
            {
                return CreateDeviceResult(MessageCode.DEVICE_DISCONNECT);
            }

            

            if (!this.Kernel.Setup_Download_Flag()) 
            {
                return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY);
            }

            try
            {
                if (!this.com.Connect()) 
                {
                    /* 返回 MessageCode.RESET_FAIL, 提示 爆光板复位失败*/
                    return CreateDeviceResult(MessageCode.RESET_FAIL);
                }
                ev = GetChipID();
                /*如果 EV 检测失败, 返回 MessageCode.COB_NOT_FOUND, 提示 EV 不存在*/
                if (ev == null) 
                {
                    return CreateDeviceResult(MessageCode.COB_NOT_FOUND);
                }

                if (ev.Family == ChipFamily.UNKNOWN) 
                {
                    return CreateDeviceResult(MessageCode.COB_NOT_FOUND_NY3L_ROMTER);
                }

                return CreateDeviceResult(MessageCode.SUCCESS,isSuccess:true);     
            }
            finally
            {

                /*发送UNSELECT命令. 如果失败了也不显示任何提示*/
                this.com.Disconnect();

                this.Kernel.Cancel_Download_Flag();
            }
        }

        /// <summary>
        /// 设置爆光板LED灯
        /// </summary>
        /// <param name="success"></param>
        private void SetLED(bool success)
        {

            if (success) 
            {
                this.com.LED_OK();
            }
            else 
            {
                this.com.LED_Fail();
            }
        }

        public bool UpdateFirmware(bool isShowUI = true)
        {
            // Example: a device reporting 3 is below CURRENT_FIRMWARE 4, so both the FPGA image
            // and the firmware are sent; a device reporting 4 returns true with no device traffic.
            if (FirmwareVersion >= CURRENT_FIRMWARE)
            {
                return true;
            }
            return DownloadFirmware(Properties.Resources.NY3L_fpga, Properties.Resources.NY3L_firmware, isShowUI);
        }

        /// <summary>
        /// Sends the same payload as UpdateFirmware but skips the version check, so it reflashes
        /// even current firmware.
        /// </summary>
        public bool ManualUpdateFirmware(bool isShowUI = true)
        {
            return DownloadFirmware(Properties.Resources.NY3L_fpga, Properties.Resources.NY3L_firmware, isShowUI);
        }

        public bool DownloadFirmware(byte[] fpga,byte[] firmware,bool isShowUI = true)
        {
            // Written by the worker thread and read after ShowDialog returns; the window is closed
            // only from that thread's finally, after ret is set.
            bool ret = false;
            UpgradeWindow downloadWindow = new UpgradeWindow(this, isShowUI);
            Thread thread = new Thread(delegate ()
            {
                try
                {
                    this.ProgressValueChanged += delegate (ProgressEventArgs e)
                    {
                        // Marshals through this object's own Dispatcher rather than the window's.
                        base.Dispatcher.Invoke(new Action<ProgressEventArgs>(downloadWindow.ChangedValue), e);
                    };
                    ret = DownloadFirmware(fpga, firmware);
                }
                catch (Exception)
                {
                    ret = false;
                }
                finally
                {
                    downloadWindow.Success = ret;
                    base.Dispatcher.BeginInvoke(new System.Action(downloadWindow.Close), new object[] { });
                }
            })
            {
                // As a background thread it does not keep the process alive, and the culture
                // settings carry the caller's language to the worker.
                IsBackground = true,
                CurrentCulture = Thread.CurrentThread.CurrentCulture,
                CurrentUICulture = Thread.CurrentThread.CurrentUICulture,
            };
            downloadWindow.SourceInitialized += delegate (object sender, EventArgs args)
            {
                thread.Start();
            };
            downloadWindow.ShowDialog();
            return ret;
        }

        public bool DownloadFirmware(byte[] fpga,byte[] firmware)
        {
            // Returns false only when both images are missing or empty; either one alone is enough
            // to proceed.
            if ((fpga == null || fpga.Length == 0) && (firmware == null || firmware.Length == 0))
            {
                return false;
            }
            
            bool acquired = Kernel.Setup_Download_Flag();
            if (!acquired)
            {
                return false;
            }
            try
            {
                com.Connect();
                Thread.Sleep(200);
                // One progress handle covers both stages: FPGA program 3–48, config 49–50,
                // firmware 51–100, while erase reports into the handle directly.
                USBProgressHandle progressHandleFirmware = new USBProgressHandle(Handle, DownloadStatus.Download_Firmware);
                bool success = true;
                if (fpga != null && fpga.Length != 0)
                {
                    // && stops at the first failing FPGA step, and that failure also skips the
                    // firmware stage below.
                    success = com.FPGAErase(progressHandleFirmware) && com.FPGAProgram(fpga, new RangeProgressHandler(progressHandleFirmware, 3, 48))
                                                                     && com.FPGAConfig(new RangeProgressHandler(progressHandleFirmware, 49, 50));
                }
                if(success && firmware != null && firmware.Length != 0)
                {
                    if(fpga != null && fpga.Length != 0)
                    {
                        // The extra 500 ms wait is taken only when an FPGA image was just
                        // configured.
                        Thread.Sleep(500);
                    }
                    success = com.DownloadFirmware(firmware, new RangeProgressHandler(progressHandleFirmware, 51, 100));
                }
                com.Disconnect();
                return success;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                Kernel.Cancel_Download_Flag();
                // Re-read in finally, so FirmwareVersion reflects the device after any attempt,
                // whether it succeeded or not.
                FirmwareVersion = Kernel.GetFirmwareVersion();
            }
        }
        
        private Ev GetChipID()
        {
            // A failed read looks up zeros instead of throwing; after a successful read only the
            // first four ID bytes are used.
            if (!com.GetChipID(out byte[] chipId))
                return EvManager.GetEv(0,0,0,0,null);
            return EvManager.GetEv(chipId[0],chipId[1],chipId[2],chipId[3],null);
        }

        /// <summary>
        /// Verify-only counterpart of Download. It uses the same claim, connect and chip detection,
        /// but builds the buffer with a new ConfigData from the bin file, skips erase and write,
        /// and does not clear the LED first.
        /// </summary>
        public IDeviceResult BinCompare(IBinFile binFile, IConfigData config)
        {
            if (binFile == null)
            {
                return CreateDeviceResult(MessageCode.BIN_FILE_ERROR);
            }

            if (!DeviceExist)
            {
                return CreateDeviceResult(MessageCode.DEVICE_DISCONNECT);
            }

            if (!this.Kernel.Setup_Download_Flag())
            {
                return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY);
            }

            try
            {
                if (!com.Connect())
                {
                    /*如果失败了, 返回 MessageCode.RESET_FAIL, 提示 爆光板复位失败 */
                    return CreateDeviceResult(MessageCode.RESET_FAIL);
                }

                Ev chip = GetChipID();
                if (chip.Id == EvId.UNKNOWN)
                {
                    this.SetLED(false);
                    return CreateDeviceResult(MessageCode.COB_NOT_FOUND);
                }

                BinBufferResult res = BinFileFactory.GetBuffer(chip, binFile, new ConfigData(binFile), out IBuffer buffer);
                if (!res.Ok)
                {
                    this.SetLED(false);
                    return BinFileFactory.CreateDeviceResult(res, DeviceName, this.DeviceName);
                }

                byte[] data = new byte[buffer.Length];
                for (int i = 0; i < data.Length; ++i)
                {
                    data[i] = buffer[i];
                }

                // Verify is the only step, so it reports over the full progress range.
                USBProgressHandle progressHandle = new USBProgressHandle(this.Handle, DownloadStatus.Verify);
                if (!com.Verify(chip.CommandId, data, progressHandle))
                {
                    this.SetLED(false);
                    return CreateDeviceResult(MessageCode.VERIFY_ERROR);
                }
                this.SetLED(true);
                return CreateDeviceResult(MessageCode.SUCCESS, isSuccess: true);
            }
            finally
            {
                /*发送UNSELECT命令. 如果失败了也不显示任何提示*/
                com.Disconnect();
                this.Kernel.Cancel_Download_Flag();
            }
        }
    }
}
