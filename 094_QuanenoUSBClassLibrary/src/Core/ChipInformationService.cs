/*
 * Answers per-chip questions by looking up a chip family, or an Otp's family, in a
 * ChipConstantCollection. Each method either returns a field of the matching entry or passes the
 * Otp and its other arguments on to that entry's method. Every method is an extension with the
 * same shape: ContainsKey first, then the indexer, so the indexer is only reached for a registered
 * family. When the family is absent, each method falls back to its own default, and these differ:
 * false, true, 0, 1, an empty list, null, the buffer's own length, or an exception. Nothing is
 * cached, so every answer comes straight from the collection's contents.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.USBClassLibrary.NYDevices.OTP;
using Quaneno.USBClassLibrary.NYDevices.OTP.Command;
using Quaneno.USBClassLibrary.USBClassBase;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.USBClassLibrary.Core
{
    public static class ChipInformationService
    {
        /// <summary>
        /// Each read builds a new ChipConstantCollection, so the ContainsKey check and the indexer
        /// in one method run on two separate instances, and no lookup is kept between calls.
        /// </summary>
        private static ChipConstantCollection CHIP_CONSTANT_COLLECTION { get { return new ChipConstantCollection(); } }
        /// <summary>
        /// 取得 PUF FDB 板名稱
        /// </summary>
        public static string EV_FDB_HardwareName(this ChipFamily family, bool isThrow = false)
        {
            // For an unregistered family, isThrow selects between an exception and an empty
            // string; a registered family returns FdbBoardName as stored.
            if (CHIP_CONSTANT_COLLECTION.ContainsKey(family))
            {
                return CHIP_CONSTANT_COLLECTION[family].FdbBoardName;
            }
            else
            {
                if (isThrow) throw new Exception("Quaneno.USBClassLibrary 忘記宣告 FDB 名稱");
                return string.Empty;
            }
        }

        /// <summary>
        /// 取得 EV board 名稱
        /// </summary>
        public static string EV_Board_HardwareName(this ChipFamily family, bool isThrow = false)
        {
            // Same lookup and fallback as EV_FDB_HardwareName, reading EvBoardName instead.
            if (CHIP_CONSTANT_COLLECTION.ContainsKey(family))
            {
                return CHIP_CONSTANT_COLLECTION[family].EvBoardName;
            }
            else
            {
                if (isThrow) throw new Exception("Quaneno.USBClassLibrary 忘記宣告 EV Board 名稱");
                return string.Empty;
            }
        }

        /// <summary>
        /// 取得 EV ICE 名稱
        /// </summary>
        internal static string EV_ICE_HardwareName(this ChipFamily family, bool isThrow = false)
        {
            if (CHIP_CONSTANT_COLLECTION.ContainsKey(family))
            {
                return CHIP_CONSTANT_COLLECTION[family].IceName;
            }
            else
            {
                if (isThrow) throw new Exception("Quaneno.USBClassLibrary 忘記宣告 ICE 名稱");
                return string.Empty;
            }
        }


        /// <summary>
        /// 確認該晶片是否有 Rolling code 功能
        /// </summary>
        public static bool SupportRollingCode(this ChipFamily family)
        {
            // Unlike the other flags, an unregistered family reports true here, so only a listed
            // family can turn rolling code off; OtpChipInformation still ANDs this with the
            // family's RollingCode field.
            if (!CHIP_CONSTANT_COLLECTION.ContainsKey(family))
            {
                return true;
            }
            else
            {
                return CHIP_CONSTANT_COLLECTION[family].SupportRollingCode;
            }
        }

        /// <summary>
        /// 確認該晶片是否有develop code 功能
        /// </summary>
        public static bool SupportEnforceProgram(this ChipFamily family)
        {
            // An unregistered family reports false, the opposite default to SupportRollingCode.
            if (CHIP_CONSTANT_COLLECTION.ContainsKey(family))
            {
                return CHIP_CONSTANT_COLLECTION[family].SupportEnforeceProgram;
            }
            return false;
        }

        /// <summary>
        /// 確認晶片是否保有 Code Checksum 功能
        /// </summary>
        internal static bool SupportCodeChecksum(this Otp otp)
        {
            if (!CHIP_CONSTANT_COLLECTION.ContainsKey(otp.Family))
            {
                return false;
            }
            // Support is decided by the entry from the whole Otp, so two chips of one family can
            // answer differently.
            return CHIP_CONSTANT_COLLECTION[otp.Family].SupportCodeChecksum(otp);
        }

        /// <summary>
        /// 取得晶片中 code checksum 的位置
        /// </summary>
        public static List<int> GetCodeChecksumAddress(this Otp otp)
        {
            if (!CHIP_CONSTANT_COLLECTION.ContainsKey(otp.Family))
            {
                return new List<int>();
            }
            return CHIP_CONSTANT_COLLECTION[otp.Family].CodeChecksumAddress(otp);
        }
        /// <summary>
        /// 計算現有rom 的 code checksum 
        /// </summary>
        internal static CodeChecksumResult CalculateCodeChecksum(this Otp otp, Byte[] romData)
        {
            // An unregistered family gets HasCodeChecksum false with checksum 0.
            if (!CHIP_CONSTANT_COLLECTION.ContainsKey(otp.Family))
            {
                return new CodeChecksumResult(false, 0);
            }
            return CHIP_CONSTANT_COLLECTION[otp.Family].CalculateCodeChecksum(otp, romData);
        }

        /// <summary>
        /// 取得OTP組態長度
        /// </summary>
        internal static int OtpConfigSizeInByte(this Otp otp)
        {
            // This is the only lookup here that throws for an unregistered family regardless of
            // arguments; OtpConfigSize below reads the same value but returns 0 instead.
            if (CHIP_CONSTANT_COLLECTION.ContainsKey(otp.Family))
            {
                return CHIP_CONSTANT_COLLECTION[otp.Family].OtpConfigSizeInByte(otp);
            }
            throw new Exception("Quaneno.USBClassLibrary 忘記宣告 OTP 組態長度");
        }
        /// <summary>
        /// 取得Trim 設定 結構
        /// </summary>
        internal static Dictionary<TrimOptionItem, TrimOption> TrimOptionSetting(this ChipFamily family)
        {
            // Returns null rather than an empty dictionary for an unregistered family, so
            // enumerating the result without a null check would throw; ConvertToTrimSetting does
            // its own check and never sees this null.
            if (!CHIP_CONSTANT_COLLECTION.ContainsKey(family))
            {
                return null;
            }
            return CHIP_CONSTANT_COLLECTION[family].TrimOptionSetting;
        }

        /// <summary>
        /// 取得對應ROLLING CODE 的現有OTP位置
        /// </summary>
        internal static List<int> PresetRollingCodeAddress(this ChipFamily family)
        {
            if (!CHIP_CONSTANT_COLLECTION.ContainsKey(family))
            {
                return new List<int>();
            }
            return CHIP_CONSTANT_COLLECTION[family].PresetRollingCodeAddress;
        }

        /// <summary>
        /// 取得原本OPTION trim 的起始位置
        /// </summary>
        internal static List<int> OtpTrimOffset(this Otp otp)
        {
            if (!CHIP_CONSTANT_COLLECTION.ContainsKey(otp.Family))
            {
                return new List<int>();
            }
            return CHIP_CONSTANT_COLLECTION[otp.Family].OtpTrimOffsetInByte(otp);
        }

        /// <summary>
        /// Without an entry, the whole buffer length is used; a registered family decides the
        /// length from the buffer, the Otp and whether the data is for download.
        /// </summary>
        internal static long OtpBufferDataLength(this Otp otp, IBuffer buffer, bool isDownload)
        {
            if (!CHIP_CONSTANT_COLLECTION.ContainsKey(otp.Family))
            {
                return buffer.Length;
            }
            return CHIP_CONSTANT_COLLECTION[otp.Family].OtpBufferDataLength(buffer, otp, isDownload);
        }

        /// <summary>
        /// 判斷內部flash 功能
        /// </summary>
        internal static bool SupportSPIFlash(this ChipFamily family)
        {
            if (!CHIP_CONSTANT_COLLECTION.ContainsKey(family))
            {
                return false;
            }
            return CHIP_CONSTANT_COLLECTION[family].SupportSPIFlash;
        }

        internal static bool SupportTestCodeMode(this ChipFamily family)
        {
            if (!CHIP_CONSTANT_COLLECTION.ContainsKey(family))
            {
                return false;
            }
            return CHIP_CONSTANT_COLLECTION[family].SupportTestCodeMode;
        }

        /// <summary>
        /// Packs every trim option into one byte, starting from 0: the buffer's value for each
        /// option is shifted left by the option's Offset and ORed in. For example, value 1 at
        /// offset 0 and value 2 at offset 3 give 1 | 16 = 17. The shift is done in int and each
        /// step is cast back to byte, so bits pushed past bit 7 are dropped. An unregistered family
        /// gives 0.
        /// </summary>
        internal static byte ConvertToTrimSetting(this ChipFamily family, IOtpBuffer buffer)
        {
            return (byte)(CHIP_CONSTANT_COLLECTION.ContainsKey(family) ?
                          CHIP_CONSTANT_COLLECTION[family].TrimOptionSetting.Aggregate((byte)0, (current, trimOption) => (byte)(current | (buffer.GetTrimOption(trimOption.Key) << trimOption.Value.Offset)))
                          : 0);
        }

        /// <summary>
        /// Same source as OtpConfigSizeInByte, but an unregistered family yields 0 instead of an
        /// exception.
        /// </summary>
        public static int OtpConfigSize(this Otp otp)
        {
            if (!CHIP_CONSTANT_COLLECTION.ContainsKey(otp.Family))
            {
                return 0;
            }
            return CHIP_CONSTANT_COLLECTION[otp.Family].OtpConfigSizeInByte(otp);
        }
        /// <summary>
        /// 取得 其他option 比較時，需要忽略的位址
        /// </summary>
        public static Dictionary<int, byte> OptionIgnoreAddress(this Otp otp)
        {
            if (!CHIP_CONSTANT_COLLECTION.ContainsKey(otp.Family))
            {
                return new Dictionary<int, byte>();
            }
            return CHIP_CONSTANT_COLLECTION[otp.Family].OptionCompareIgnoreAddress(otp);
        }

        /// <summary>
        /// An unregistered family gets a plain CSIOTPCommand_VerC on the given kernel; a registered
        /// one lets its entry build the command object.
        /// </summary>
        internal static CSIOTPCommand_VerC GetCommandVerC(this Otp otp, USBKernel kernel)
        {
            if (!CHIP_CONSTANT_COLLECTION.ContainsKey(otp.Family))
            {
                return new CSIOTPCommand_VerC(kernel);
            }
            return CHIP_CONSTANT_COLLECTION[otp.Family].GetCommandOtpWriterVerC(otp, kernel);
        }

        public static bool SupportPWMAntiNoiseChange(this Otp otp)
        {
            return CHIP_CONSTANT_COLLECTION.ContainsKey(otp.Family) && CHIP_CONSTANT_COLLECTION[otp.Family].SupportPWMAntiNoiseChange(otp);
        }

        /// <summary>
        /// An unregistered family yields a result for the device with an empty DeviceType list.
        /// </summary>
        public static SupportDeviceResult SupportOTPDevice(this IOTPDevice device, Otp otp)
        {
            if (!CHIP_CONSTANT_COLLECTION.ContainsKey(otp.Family))
            {
                return new SupportDeviceResult(device, new List<DeviceType>());
            }
            return CHIP_CONSTANT_COLLECTION[otp.Family].SupportOTPDevice(otp, device);
        }
        /// <summary>
        /// 確認 otp 之間的移轉是否相容
        /// </summary>
        public static bool OtpLicenseCompatible(this Otp otp)
        {
            // Compatibility is one fixed flag per family; unregistered families are reported
            // incompatible.
            if (!CHIP_CONSTANT_COLLECTION.ContainsKey(otp.Family))
            {
                return false;
            }
            return CHIP_CONSTANT_COLLECTION[otp.Family].OtpLicenseCompatible;
        }

        /// <summary>
        /// 取得 config card FLash Type
        /// </summary>
        public static bool CheckOtpConfigCard(this Otp otp)
        {
            if (!CHIP_CONSTANT_COLLECTION.ContainsKey(otp.Family))
            {
                return false;
            }
            return CHIP_CONSTANT_COLLECTION[otp.Family].CheckOtpConfigCard(otp);
        }

        /// <summary>
        /// Defaults to 1, which makes the padding step in SpeechOptionTable do nothing, since any
        /// length modulo 1 is 0.
        /// </summary>
        internal static int OptionPaddingSize(this Otp otp)
        {
            if (!CHIP_CONSTANT_COLLECTION.ContainsKey(otp.Family))
            {
                return 1;
            }
            return CHIP_CONSTANT_COLLECTION[otp.Family].OptionPaddingSize;
        }

        public static uint MaxRollingCodeValue(this Otp otp)
        {
            if (!CHIP_CONSTANT_COLLECTION.ContainsKey(otp.Family))
            {
                // 0xfffff is 1,048,575, that is 2^20 − 1.
                return 0xfffff;//20Bit
            }
            return CHIP_CONSTANT_COLLECTION[otp.Family].MaxRollingCodeValue;
        }

        /// <summary>
        /// 晶片使用 McuTrimConfig 區塊
        /// </summary>
        internal static bool UseMcuTrimConfig(this Otp otp)
        {
            if (!CHIP_CONSTANT_COLLECTION.ContainsKey(otp.Family))
            {
                return false;
            }
            return CHIP_CONSTANT_COLLECTION[otp.Family].UseMcuTrimConfig;
        }

        /// <summary>
        /// Unregistered families are treated as DataMode.BYTE, while ChipRomBusWidth below gives 0
        /// for them.
        /// </summary>
        internal static DataMode ChipDataMode(this Otp otp)
        {
            return CHIP_CONSTANT_COLLECTION.ContainsKey(otp.Family) ? CHIP_CONSTANT_COLLECTION[otp.Family].DataMode : DataMode.BYTE;
        }

        internal static int ChipRomBusWidth(this Otp otp)
        {
            return !CHIP_CONSTANT_COLLECTION.ContainsKey(otp.Family) ? 0 : CHIP_CONSTANT_COLLECTION[otp.Family].RombusWidth(otp);
        }

        /// <summary>
        /// 確認此otp  在FW是否為停產晶片
        /// </summary>
        public static bool IsPhaseOutChip(this Otp otp)
        {
            if (!CHIP_CONSTANT_COLLECTION.ContainsKey(otp.Family))
            {
                return false;
            }
            return CHIP_CONSTANT_COLLECTION[otp.Family].IsPhaseOutChip(otp);
        }

        public static bool SupportISP(this Otp otp)
        {
            if (!CHIP_CONSTANT_COLLECTION.ContainsKey(otp.Family))
            {
                return false;
            }
            return CHIP_CONSTANT_COLLECTION[otp.Family].SupportISP(otp);
        }

        /// <summary>
        /// The pair is computed by the entry from the raw chip data and returned unchanged; an
        /// unregistered family gives (false, false).
        /// </summary>
        internal static Tuple<bool,bool> ISP_Function(this Otp otp, Byte[] chipData)
        {
            if (!CHIP_CONSTANT_COLLECTION.ContainsKey(otp.Family))
            {
                return new Tuple<bool, bool>(false, false);
            }
            return CHIP_CONSTANT_COLLECTION[otp.Family].ISP_Function(otp, chipData);
        }

        internal static bool SupportFTRamTest(this Otp otp)
        {
            if (!CHIP_CONSTANT_COLLECTION.ContainsKey(otp.Family))
            {
                return false;
            }
            return CHIP_CONSTANT_COLLECTION[otp.Family].SupportFTRamTest(otp);
        }

        /// <summary>
        /// Keys on the bin file's chip family rather than an Otp, and short-circuits to false for
        /// an unregistered family so the entry is never consulted.
        /// </summary>
        public static bool SupportMixedChipDownload(this IBinFile binFile)
        {
            return CHIP_CONSTANT_COLLECTION.ContainsKey(binFile.Chip.ChipFamily) && CHIP_CONSTANT_COLLECTION[binFile.Chip.ChipFamily].SupportMixedChipDownload(binFile);
        }

        /// <summary>
        /// An unregistered family yields OtpId.Unknown.
        /// </summary>
        internal static OtpId GetAccordingMixedChip(this Otp otp)
        {
            return !CHIP_CONSTANT_COLLECTION.ContainsKey(otp.Family) ? OtpId.Unknown : CHIP_CONSTANT_COLLECTION[otp.Family].AccordingMixedChip(otp);
        }
    }
}
