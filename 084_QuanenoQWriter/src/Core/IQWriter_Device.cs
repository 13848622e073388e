using Quaneno.Bin.Core;
using Quaneno.Bin.Utils;
using Quaneno.Core;
using Quaneno.USBClassLibrary;
using Quaneno.USBClassLibrary.Core;
using System;
using System.Collections.Generic;


namespace Quaneno.QWriter.Core
{
    /// <summary>
    /// 预览查询结果
    /// </summary>
    public enum PreviewResultType
    {
        Ok,
        Error,
        Warning,
        WarningWithCheck,
    }
    /// <summary>
    /// Capability interface every writer model implements; callers check these flags before
    /// offering or running an operation.
    /// </summary>
    public interface IWriter_Device
    {
        DeviceType Type { get; }
        IDevice Device { get; }

        /// <summary>
        /// 可能需要另外弹窗询问用户
        /// </summary>
        event Func<string, bool> ShowMessageEvent;

        /// <summary>
        /// 是否支持Ev查询
        /// </summary>
        bool SupportEvWriter { get; }

        bool SupportOtpWriter { get; }

        /// <summary>
        /// 是否支持trim
        /// </summary>
        bool SupportTrim { get; }

        /// <summary>
        /// 是否支持读取OtpInfo
        /// </summary>
        bool SupportReadOtpInfo { get; }

        /// <summary>
        /// 是否支持烧录次数
        /// </summary>
        bool SupportWritingTimes { get; }

        /// <summary>
        /// 是否支持蜂鸣音设定
        /// </summary>
        bool SupportBuzzer { get; }


        /// <summary>
        /// 是否支持锁定Select键
        /// </summary>
        bool SupportLockSelectKey { get; }

        /// <summary>
        /// 是否支持OFF设定
        /// </summary>
        bool SupportWriterDisplaySetting { get; }

        /// <summary>
        /// 是否支持TrimVdd
        /// </summary>
        bool SupportTrimVdd { get; }

        /// <summary>
        /// 是否支持二进制文件比较（当前仅QFDB支持该操作）
        /// </summary>
        bool SupportFdbBinCompare { get; }

        /// <summary>
        /// 是否支持多BIN比较
        /// </summary>
        bool SupportMultiBinCompare { get; }

        /// <summary>
        /// 是否支持芯片转换功能（当前仅QFDB支持该操作）
        /// </summary>
        bool SupportT9XChange { get; }

        /// <summary>
        /// 是否支持Spi
        /// </summary>
        bool SupportSpiFlash { get; }

        /// <summary>
        /// 是否支持Eeprom
        /// </summary>
        bool SupportEeprom { get; }

        bool SupportFreeSample { get; }
        bool SupportCheckFirmwareVersion { get; }
        /// <summary>
        /// Firmware version reported by the connected writer, used together with
        /// SupportCheckFirmwareVersion.
        /// </summary>
        int CurrentFirmwareVersion { get; }
        bool CheckDeviceLock { get; }

        /// <summary>
        /// 是否支持CP模式
        /// </summary>
        bool SupportCpVersion { get; }

        #region 对外操作
        /// <summary>
        /// 是否支持输出电压
        /// </summary>
        bool SupportOutputVoltage { get; }

        /// <summary>
        /// 是否支持OTP操作命令
        /// </summary>
        bool SupportOtpActionCommand { get; }

        /// <summary>
        /// 是否支持显示Rolling Code Bir
        /// （rollingCode会减一，如果最小值减一，则会变成最大值；如果显示差值的话，差值会为非连续）
        /// </summary>
        bool SupportShowRollingCodebit { get; }

        /// <summary>
        /// 是否支持强制写入Bin文件
        /// </summary>
        bool SupportEnforceProgramSetting { get; }

        /// <summary>
        /// 是否支持烧录器设定
        /// </summary>
        bool SupportConfigSetting { get; }

        /// <summary>
        /// 是否支持erase save data in SPI
        /// </summary>
        bool SupportFdbEraseStatus { get; }

        /// <summary>
        /// 是否支持 BIN 文件烧录预览功能
        /// </summary>
        bool SupportFdbPackWrite { get; }

        /// <summary>
        /// 是否支持MTPErase
        /// </summary>
        bool SupportMtpErase { get; }

        /// <summary>
        /// 是否支持手动更新固件功能
        /// </summary>
        bool SupportManualUpdateFirmware { get; }

        /// <summary>
        /// 是否支持多芯片更新固件和烧录功能
        /// </summary>
        bool SupportMultiDownload { get; }

        /// <summary>
        /// 是否支持旧版固件降级
        /// </summary>
        bool SupportDowngradeFirmware { get; }



        /// <summary>
        /// 如果机种已经停产，提示用户更新到最新固件
        /// </summary>
        Tuple<bool, string, string> IsPhaseOut { get; }

        /// <summary>
        /// 是否支持检查DeviceID
        /// </summary>
        bool SupportCheckDeviceID { get; }

        /// <summary>
        /// 外挂存储器设定
        /// </summary>
        bool SupportExternalMemorySetting { get; }

        bool SupportRepeatRollingCode { get; }

        /// <summary>
        /// 不同机种对ROM芯片数据的读取要求不同
        /// 对ROM芯片数据读取的条件
        /// </summary>
        bool SupportReadSPIFlashData { get; }

        bool SupportVerifyOnlySetting { get; }
        #endregion
        #region 

        string GetEvName(Ev ev);
        string GetRecommandIc(absBinFile binFile, bool isEv);
        List<string> HardwareInfo(bool showFdb);

        /// <summary>
        /// The remind date is passed into the preview check; see FdbPreviewResult for the outcome.
        /// </summary>
        FdbPreviewResult WritePreview(absBinFile binfile, DateTime remindDate);
        List<string> SupportOtpDownloadList(absBinFile binFile);

        /// <summary>
        /// 返回值：（1）是否成功 （2）是否需要更新固件 
        /// </summary>
        /// <param name="binFile"></param>
        /// <returns></returns>
        Tuple<bool, bool> ChangeFirmware(absBinFile binFile, bool enforce = false);

        /// <summary>
        /// 设定蜂鸣音的单次性发声
        /// </summary>
        /// <param name="enable"></param>
        void SpecialBuzzerTone(bool enable);

        SupportDeviceResult SupportOtpBody(Otp targetOtp);

        /// <summary>
        /// The SPI actions call this before every download, with true for CP and false for normal
        /// mode.
        /// </summary>
        void CpDownloadMode(bool enable);
        bool SupportRollingCode(IBinFile binFile);
        bool SupportFlashType(absBinFile binFile);
        bool SupportFdbWritingTime(absBinFile binFile);
        bool UnsupportedtDeviceAction(DeviceAction device);
        bool SupportEvBody(ChipFamily chipFamily);

        bool SupportDownloadWriterSetting { get; }

        void SetBuzzerReg(bool enable);

        bool SetBuzzerSwitch(bool enable);

        void SetWriterDisplayReg(bool enable);

        bool SetWriterDisplaySwitch(bool enable);

        bool SupportMixedChipDownload(absBinFile binFile);
      
        #endregion
    }
}
