using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.Tools;
using Quaneno.USBClassLibrary.Core;
using Quaneno.USBClassLibrary.NYDevices.OTP.Command;
using Quaneno.USBClassLibrary.USBClassBase;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Quaneno.USBClassLibrary.Core
{
    /// <summary>
    /// Each chip type supplies one implementation, so every member here answers for that chip
    /// alone; members taking an Otp narrow the answer further by OTP variant.
    /// </summary>
    internal interface IChipConstant
    {
        /// <summary>
        /// 取得對應的FDB板名稱
        /// </summary>
        string FdbBoardName { get; }

        /// <summary>
        /// 取得對應的EV板名稱
        /// </summary>
        string EvBoardName { get; }

        /// <summary>
        /// 取得對應的ICE板子名稱
        /// </summary>
        string IceName { get; }

        //Option設定用

        /// <summary>
        /// 是否支援滾碼
        /// </summary>
        bool SupportRollingCode { get; }

        /// <summary>
        /// 是否支援強制刷入
        /// </summary>
        bool SupportEnforeceProgram { get; }

        /// <summary>
        /// 取得預設滾碼預設位置
        /// </summary>
        List<int> PresetRollingCodeAddress { get; }

        /// <summary>
        /// 依晶片類型取得Trim值存放於config中的address和size
        /// </summary>
        /// <param name="otp"></param>
        /// <returns>回傳[trimAddress, trimSize]</returns>
        List<int> OtpTrimOffsetInByte(Otp otp);

        /// <summary>
        /// 依晶片類型取得Config Size
        /// </summary>
        /// <param name="otp"></param>
        /// <returns></returns>
        int OtpConfigSizeInByte(Otp otp);

        /// <summary>
        /// 是否支援載開關機畫面
        /// </summary>
        bool SupportSPIFlash { get; }

        /// <summary>
        /// 是否支援Test Code Mode
        /// </summary>
        bool SupportTestCodeMode { get; }

        /// <summary>
        /// OTP是否有License機制
        /// </summary>
        bool OtpLicenseCompatible { get; }

        /// <summary>
        /// 每顆晶片特別的option設定
        /// </summary>
        Dictionary<TrimOptionItem, TrimOption> TrimOptionSetting { get; }

        /// <summary>
        /// Load option時，option超過的部分要以padding來取代
        /// </summary>
        int OptionPaddingSize { get; }

        //Download Flow

        /// <summary>
        /// 取得滾碼最大值
        /// 因為部分晶片的滾碼範圍和其他顆有些差異
        /// </summary>
        uint MaxRollingCodeValue { get; }

        /// <summary>
        /// 是否使用晶片內建的Trim
        /// </summary>
        /// <returns></returns>
        bool UseMcuTrimConfig { get; }

        /// <summary>
        /// 讀取方式
        /// </summary>
        DataMode DataMode { get; }

        //EV RW Module

        /// <summary>
        /// 判斷開機後的物接是否晶片或是OTP code
        /// OTP一定是方型，晶片可能是方型或圓形
        /// </summary>
        /// <param name="otp"></param>
        /// <returns></returns>
        int RombusWidth(Otp otp);


        /// <summary>
        /// 晶片是否支援CodeChecksum
        /// </summary>
        /// <param name="otp"></param>
        /// <returns></returns>
        bool SupportCodeChecksum(Otp otp);

        /// <summary>
        /// 取得Checksum存放在Rom中的位置
        /// </summary>
        /// <param name="otp"></param>
        /// <returns></returns>
        List<int> CodeChecksumAddress(Otp otp);

        /// <summary>
        /// 晶片對於Checksum運算
        /// </summary>
        /// <param name="otp"></param>
        /// <param name="romData"></param>
        /// <returns></returns>
        CodeChecksumResult CalculateCodeChecksum(Otp otp, byte[] romData);

        /// <summary>
        /// 本次刷入的Buffer可以視為一筆OTP
        /// 
        /// 求算過程
        /// 不論舊版INF或新版INF，都可以取得讓Buffer List count為1時，Size的值就是OTP長度
        /// 這邊需要判斷Buffer size相等與否，所以Bin一開始讀取要兩種INF格式
        /// 將Buffer所有的size乘上Buffer List count和晶片類型，就能求出OTP總長度
        /// 
        /// 由於這個function主要是給寫燒機會用來檢查上一次寫入的資料，是否和Bin檔想要寫下去的一致
        /// (防止因為把Part B, OTP B的Bin檔，反而拿去讓Part B進來的ChipID覆蓋掉OTP A的Pseudo ID)
        /// 所以這邊如果上一次寫入的資料一致，這邊就先進行忽略License的比較，如果不一致，就將Buffer List count不計，
        /// 將所有Buffer size相減之後，乘以2
        /// </summary>
        /// <param name="buffer">Bin檔記憶體資料</param>
        /// <param name="otp">晶片類型</param>
        /// <param name="isDownload">是否是Download流程</param>
        /// <returns></returns>
        long OtpBufferDataLength(IBuffer buffer, Otp otp, bool isDownload);

        /// <summary>
        /// 如果比較Option要略過某些address
        /// </summary>
        /// <param name="otp"></param>
        /// <returns></returns>
        Dictionary<int, byte> OptionCompareIgnoreAddress(Otp otp);

        /// <summary>
        /// 晶片是否支援OTP PWM Anti Noise功能的更改
        /// </summary>
        /// <param name="otp"></param>
        /// <returns></returns>
        bool SupportPWMAntiNoiseChange(Otp otp);

        /// <summary>
        /// 取得寫入器Command
        /// </summary>
        /// <param name="otp"></param>
        /// <param name="kernel"></param>
        /// <returns></returns>
        CSIOTPCommand_VerC GetCommandOtpWriterVerC(Otp otp, USBKernel kernel);


        //OTP

        /// <summary>
        /// 是否支援OTP Device
        /// 
        /// 回傳值
        /// if (transNumber == otpTransNumber || localTransNumer == transNumber) //代表剛好是rechange
        ///     result = SupportDeviceResult.Reprogram;
        /// else if (transNumber > localTransNumer) //代表是新燒錄
        ///     result = SupportDeviceResult.Program;
        /// else
        ///     result = SupportDeviceResult.Reject;
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        SupportDeviceResult SupportOTPDevice(Otp otp, IOTPDevice device);

        /// <summary>
        /// 透過Configcard檢查是否和晶片食符合 (這個是給ONT用的)
        /// </summary>
        /// <param name="otp"></param>
        /// <returns></returns>
        bool CheckOtpConfigCard(Otp otp);

        /// <summary>
        /// 是否是停產的OTP晶片
        /// </summary>
        /// <param name="otp"></param>
        /// <returns></returns>
        bool IsPhaseOutChip(Otp otp);

        //ISP

        bool SupportISP(Otp otp);

        /// <param name="otp"></param>
        /// <param name="chipData">從晶片上讀取的ISP資料 待檢查</param>
        /// <returns></returns>
        Tuple<bool, bool> ISP_Function(Otp otp, byte[] chipData);

        //FT

        bool SupportFTRamTest(Otp otp);

        //Mixed Chip Down

        /// <summary>
        /// 是否在Mixed Chip情境下，取得OTP晶片
        /// </summary>
        /// <param name="otp"></param>
        /// <returns></returns>
        OtpId AccordingMixedChip(Otp otp);

        /// <summary>
        /// 是否支援混合晶片刷入
        /// </summary>
        /// <returns></returns>
        bool SupportMixedChipDownload(IBinFile binFile);
    }
}
