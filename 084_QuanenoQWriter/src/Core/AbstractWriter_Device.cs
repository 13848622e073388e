/*
 * Provides the shared base for writer-device wrappers. It holds the connected IDevice and exposes
 * many capability flags for subclasses to override, most of which default to false. Common
 * operations cast Device to optional capability interfaces and fall back to empty, false or null
 * results when the cast fails. HardwareInfo builds the display lines for a device from
 * GetRawChipID, GetSPIFlashName and ConvertFdbName, and ConvertFdbName calls the overridable
 * GetEvName. WritePreview, ChangeFirmware and the buzzer and display register hooks do nothing
 * useful here and get their behavior only from subclasses.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.USBClassLibrary;
using Quaneno.USBClassLibrary.Core;
using Quaneno.USBClassLibrary.Util;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Tuple = System.Tuple;

namespace Quaneno.QWriter.Core
{
    internal abstract class AbstractWriter_Device : IWriter_Device
    {
        /// <summary>
        /// 訊息再確認
        /// </summary>
        public event Func<string, bool> ShowMessageEvent;
        /// <summary>
        /// 複合模式裝置
        /// </summary>
        public IDevice Device { get; }
        /// <summary>
        /// 裝置類型
        /// </summary>
        public virtual DeviceType Type => Device?.Type ?? DeviceType.Unknown;
        public abstract int CurrentFirmwareVersion { get; }
        public virtual bool SupportEvWriter { get; }
        public virtual bool SupportOtpWriter { get; }
        public virtual bool SupportTrim { get; }
        public virtual bool SupportReadOtpInfo { get; }
        public virtual bool SupportWritingTimes { get; }
        public virtual bool SupportBuzzer { get; }
        public virtual bool SupportLockSelectKey { get; }
        public virtual bool SupportWriterDisplaySetting { get; }
        public virtual bool SupportTrimVdd { get; }
        public virtual bool SupportFdbBinCompare { get; }
        public virtual bool SupportMultiBinCompare { get; }
        public virtual bool SupportT9XChange { get; }
        public virtual bool SupportSpiFlash { get; }
        public virtual bool SupportEeprom { get; }
        public virtual bool SupportFreeSample { get; }
        public virtual bool SupportCheckFirmwareVersion { get; }
        public virtual bool CheckDeviceLock { get; }
        public virtual bool SupportCpVersion { get; }
        public virtual bool SupportOutputVoltage { get; }
        public virtual bool SupportOtpActionCommand { get; }
        public virtual bool SupportShowRollingCodebit { get; }
        public virtual bool SupportEnforceProgramSetting { get; }
        public virtual bool SupportConfigSetting { get; }
        public virtual bool SupportFdbEraseStatus { get; }
        public virtual bool SupportChangeTargetIc { get; }
        public virtual bool SupportMtpErase { get; }
        /// <summary>
        /// By default this reports not phased out, with both strings empty; subclasses that
        /// override it return their own tuple.
        /// </summary>
        public virtual Tuple<bool, string, string> IsPhaseOut => new Tuple<bool, string, string>(false, string.Empty, string.Empty);
        public virtual bool SupportCheckDeviceID { get; } = false;
        public virtual bool SupportExternalMemorySetting { get; } = false;
        public virtual bool SupportRepeatRollingCode { get; } = false;
        public virtual bool SupportReadSPIFlashData { get; } = false;
        public virtual bool SupportVerifyOnlySetting { get; }
        /// <summary>
        /// Unlike most flags here, these two default to true, so a subclass must override them to
        /// turn the feature off.
        /// </summary>
        public virtual bool SupportFdbPackWrite { get; } = true;
        public virtual bool SupportManualUpdateFirmware { get; } = true;
        public virtual bool SupportMultiDownload { get; }
        public virtual bool SupportDowngradeFirmware { get; }

        /// <summary>
        /// 是否支持寫入模擬器設定
        /// </summary>
        public virtual bool SupportDownloadWriterSetting { get; }

        /// <summary>
        /// The device may be null; Type, HardwareInfo and the interface casts in the helpers below
        /// all tolerate that.
        /// </summary>
        protected AbstractWriter_Device(IDevice device)
        {
            Device = device;
        }
        /// <summary>
        /// 是否Support Device Action
        /// </summary>
        public virtual bool UnsupportedtDeviceAction(DeviceAction device)
        {
            // Returns true only when the action enables external memory and asks for Erase; every
            // other action counts as supported unless a subclass overrides this.
            return device.ExternalMemoryAction.Enable && device.ExternalMemoryAction.Mode == ExternalMemoryActionMode.Erase;
        }
        
        #region 取得模擬器裡面的文字名稱
        public virtual string GetEvName(Ev ev)
        {
            // The base knows no EV names, and the empty result makes ConvertFdbName report
            // "Unknown" unless a subclass overrides it.
            return string.Empty;
        }
        #endregion
        #region 推薦IC
        public virtual string GetRecommandIc(absBinFile binFile, bool isEv)
        {
            try
            {
                // A null file or a chip family value of 255 yields an empty string, and any
                // exception while reading the chip or the recommendation text becomes "N/A"
                // instead of propagating.
                if (binFile == null || (int)binFile.Chip.ChipFamily == 255)
                {
                    return string.Empty;
                }
                return binFile.RecommendIcText;
            }
            catch (Exception)
            {
                return "N/A";
            }
        }
        #endregion

        #region 取得硬體基本資訊
        public virtual List<string> HardwareInfo(bool showFdb)
        {
            // The list is returned even when nothing is added, so callers never get null.
            List<string> results = new List<string>();

            // 判斷不成功就直接結束

            if (Device == null || !Device.DeviceExist) return results;


            var device=this.Device as IUpdateFirmwareVersion;
            // Refreshes the firmware version first, when the device supports it, so the version
            // line reads the updated value; a version of 26 is shown as "Firmware Version: 0x1A".
            device?.UpdateFirmwareVersion();

            #region 取得基本硬體資訊
            // 裝置名稱
            results.Add(Device.DeviceName);

            // 韌體版本
            results.Add($"Firmware Version: 0x{Device.FirmwareVersion:X}");
            #endregion

            #region 取得Fdb版本
            if (SupportEvWriter)
            {
                // If the device is not an IEVDevice, ev stays null and the line reads "FDB:
                // Unknown".
                Ev ev = null;
                (Device as IEVDevice)?.GetEvType(out ev);
                results.Add("FDB: " + ConvertFdbName(ev));
            }
            #endregion

            #region OTP資訊
            if (SupportOtpWriter)
            {
                // 特殊處理： 週期短就會傳不到
                Thread.Sleep(500);

                // 取出正在燒什麼IC
               {
                    Otp otp = null;
                    string strOtp = "Unknown";
                    var x = Device as IOTPDevice;
                    // success is null when the device is not an IOTPDevice, and then, as with a
                    // failed GetChip, the line reads "IC: Unknown".
                    var success = x?.GetChip(out otp);
                    if (success != null && success.Success)
                    {
                        strOtp = otp.ToString();
                    }
                    results.Add($"IC: {strOtp}");
                }

                // Raw Chip ID
                {
                    var otpDevice = Device as IOTPDevice;
                    // The line is added even with no OTP device or no ID, as "Chip ID: " followed
                    // by nothing.
                    var str = $"Chip ID: {GetRawChipID(otpDevice)}";
                    results.Add(str);
                }

                // SPI Flash Name
                {
                    var result = GetSPIFlashName(Device);
                    // SPI flash lines appear only when the device exposes IGetSPIFlash and the
                    // query succeeds, so both may be absent.
                    if (result.Item1)
                    {
                        results.Add($"SPI Flash: {result.Item2}");
                        results.Add($"SPI Flash ID: {result.Item3}");
                    }
                }

            }
            #endregion

            #region 裝置ID
            // Device ID and CP mode are reported for any device implementing IDeviceInfo, whatever
            // the EV and OTP flags above say.
            if (Device is USBClassLibrary.Core.IDeviceInfo deviceInfo)
            {
                // 特殊處理： 週期短就會傳不到
                Thread.Sleep(500);

                results.Add($"Device ID: {deviceInfo.GetDeviceID()}");

                var cpMode = string.Empty;
                var deviceMode = deviceInfo.GetCPMode();
                if (deviceMode.HasValue)
                {
                    // A null CP mode leaves the value blank rather than picking either state.
                    cpMode = deviceMode.Value ? "Enable" : "Disble";
                }
                results.Add($"CP Mode: {cpMode}");

            }
            #endregion
            return results;
        }

        protected string GetRawChipID(IOTPDevice otpDevice)
        {
            // Each byte becomes "0xNN " with a trailing space, so bytes 0x12 and 0xAB give "0x12
            // 0xAB "; a null device, a null array or an empty array gives an empty string.
            string result = String.Empty;
            byte[] chipID = otpDevice?.GetChipID();
            if (chipID != null && chipID.Length != 0)
            {
                foreach (var item in chipID)
                {
                    result += $"0x{item:X2} ";
                }
            }
            return result;
        }
        /// <summary>
        /// Item1 tells whether flash data was read, and on every failure the tuple is (false,
        /// empty, empty), so callers need only check Item1.
        /// </summary>
        protected Tuple<bool, string, string> GetSPIFlashName(IDevice device)
        {
            var spiFlashDevice = device as IGetSPIFlash;
            if (spiFlashDevice == null)
            {
                return new Tuple<bool, string, string>(false, string.Empty, string.Empty);
            }

            Tuple<ISPIFlash, byte[]> spiFlash = null;
            var result = spiFlashDevice.GetSPIFlash(out spiFlash);
            // A null result, a null out value and an unsuccessful result are all handled like a
            // device with no flash.
            if (result == null || spiFlash == null || !result.Success)
            {
                return new Tuple<bool, string, string>(false, string.Empty, string.Empty);
            }

            // An empty description is shown as "Unknown"; the ID bytes use the same "0xNN " format
            // as GetRawChipID.
            var deviceName = string.IsNullOrEmpty(spiFlash.Item1.Description) ? "Unknown" : spiFlash.Item1.Description;
            var deviceId = string.Empty;
            if (spiFlash.Item2 != null && spiFlash.Item2.Length != 0)
            {
                foreach (var item in spiFlash.Item2)
                {
                    deviceId += $"0x{item:X2} ";
                }
            }
            return new Tuple<bool, string, string>(true, deviceName, deviceId);
        }
        #endregion

        #region 燒機前檢查機制
        public virtual FdbPreviewResult WritePreview(absBinFile binfile, DateTime remindDate)
        {
            // The base throws, so this may only be called on subclasses that override it, such as
            // the FDB writer.
            throw new NotSupportedException("Not support FDB preview check.");
        }
        #endregion

        #region 一些內部工具
        /// <summary>
        /// 轉換Ev為Fdb Name
        /// </summary>
        /// <param name="ev"></param>
        /// <returns></returns>
        protected string ConvertFdbName(Ev ev)
        {
            // A missing EV or a family value of 255 gives "Unknown"; otherwise the name from
            // GetEvName is followed by the revision in parentheses, and an empty name also gives
            // "Unknown".
            if (ev == null || (int)ev.Family == 255)
            {
                return "Unknown";
            }

            string name = GetEvName(ev);

            if (!string.IsNullOrEmpty(name))
            {
                return $"{name}({ev.Revision})";
            }

            return "Unknown";
        }
        /// <summary>
        /// 取得檔案可支援的OTP燒錄模式
        /// </summary>
        /// <param name="binFile"></param>
        /// <returns></returns>
        public virtual List<string> SupportOtpDownloadList(absBinFile binFile)
        {
            List<string> result = new List<string>();
            // An empty support list returns early; otherwise each supported OTP body is mapped to
            // its description text, in the file's order.
            if (binFile.SupportOtpList.Length == 0)
            {
                return result;
            }
            result.AddRange(binFile.SupportOtpList.Select(body => body.GetDescription()));
            return result;
        }
        /// <summary>
        /// 更新FW
        /// </summary>
        /// <param name="binFile"></param>
        /// <param name="enforece"></param>
        /// <returns></returns>
        public virtual Tuple<bool, bool> ChangeFirmware(absBinFile binFile, bool enforece)
        {
            // The base performs no update and reports (false, false); subclasses that can change
            // firmware override this.
            return new Tuple<bool, bool>(false, false);
        }
        /// <summary>
        /// 切換音效： TN5頻率異常
        /// </summary>
        public virtual void SpecialBuzzerTone(bool enable)
        {
            return;
        }

        public virtual void CpDownloadMode(bool enable)
        {
        }

        #region IOTP
        /// <summary>
        /// 目標IC是否Support
        /// </summary>
        /// <param name="targerOtp"></param>
        /// <returns></returns>
        public SupportDeviceResult SupportOtpBody(Otp targerOtp)
        {
            var otpDevice = Device as IOTPDevice;
            // Returns null rather than a failed result when the device has no OTP interface, so
            // callers must check for null.
            if (otpDevice == null) return null;
            return ChipInformationService.SupportOTPDevice(otpDevice, targerOtp);
        }
        /// <summary>
        /// 前2byte align
        /// </summary>
        /// <param name="binFile"></param>
        /// <returns></returns>
        public virtual bool SupportRollingCode(IBinFile binFile)
        {
            return false;
        }
        /// <summary>
        /// 簽入及燒錄無效區間設為0xFF
        /// </summary>
        /// <returns></returns>
        public virtual bool SupportFlashType(absBinFile binFile)
        {
            return false;
        }
        /// <summary>
        /// 支持Fdb寫入時間配置
        /// </summary>
        /// <returns></returns>
        public virtual bool SupportFdbWritingTime(absBinFile binFile)
        {
            return false;
        }

        #endregion


        /// <summary>
        /// 支援EvBody
        /// </summary>
        /// <param name="chipFamily"></param>
        /// <returns></returns>
        public virtual bool SupportEvBody(ChipFamily chipFamily)
        {
            // The base accepts every chip family, and only overrides narrow this.
            return true;
        }

        #region 各設定是否綁定
        public virtual void SetBuzzerReg(bool enable)
        {
        }
        public virtual void SetWriterDisplayReg(bool enable)
        {
        }
        public virtual bool SupportMixedChipDownload(absBinFile binFile)
        {
            return false;
        }
        /// <summary>
        /// 切換蜂鳴器
        /// </summary>
        /// <param name="enable"></param>
        /// <returns></returns>
        public bool SetBuzzerSwitch(bool enable)
        {
            // Returns false both when the device lacks the buzzer interface and when the command
            // fails; SetBuzzerReg above is a separate hook that does nothing here.
            var buzzerSetting = Device as IBuzzerSetting;
            if (buzzerSetting == null) return false;
            var result = buzzerSetting.BuzzerSwitch(enable);
            return result.Success;
        }
        /// <summary>
        /// 切換螢幕
        /// </summary>
        /// <param name="enable"></param>
        /// <returns></returns>
        public bool SetWriterDisplaySwitch(bool enable)
        {
            // Works like SetBuzzerSwitch: false means either no display interface or a failed
            // command.
            var lcdSetting = Device as IWriterLcdDisplaySetting;
            if (lcdSetting == null) return false;
            var result = lcdSetting.DisplaySwtich(enable);
            return result.Success;
        }
        #endregion

        protected bool ShowMessage(string message)
        {
            // With no handler this returns false; with several handlers attached, the multicast
            // delegate returns the last handler's result.
            return ShowMessageEvent != null && ShowMessageEvent.Invoke(message);
        }
        #endregion
    }
}
