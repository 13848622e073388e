/*
 * Base class for chip constants that gives default answers to the IChipConstant queries. Board
 * names and DataMode are left abstract, so each subclass must supply them. Most capability checks
 * report false, zero or an empty collection. A few members read the inputs: RombusWidth reads the
 * chip's family info, OtpBufferDataLength returns the buffer's length, and SupportOTPDevice builds
 * a list of writer types. The virtual members are the points where a subclass can turn a feature
 * on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.USBClassLibrary.Devices;
using Quaneno.USBClassLibrary.NYDevices.OTP.Command;
using Quaneno.USBClassLibrary.USBClassBase;
using OtpId = Quaneno.Core.OtpId;

namespace Quaneno.USBClassLibrary.Core
{
    internal abstract class AsicsChipConstant : IChipConstant
    {
        #region Default Setting

        public abstract string FdbBoardName { get; }
        public abstract string EvBoardName { get; }
        public abstract DataMode DataMode { get; }
        /// <summary>
        /// Always the empty string; no member here replaces it.
        /// </summary>
        public string IceName { get; } = String.Empty;

        public virtual List<int> OtpTrimOffsetInByte(Otp otp)
        {
            return new List<int>();
        }

        public bool SupportRollingCode => false;
        public bool SupportEnforeceProgram => false;

        /// <summary>
        /// Kept empty, which matches SupportRollingCode being false.
        /// </summary>
        public List<int> PresetRollingCodeAddress { get; } = new List<int>();

        public int OptionPaddingSize { get; } = 1;

        /// <summary>
        /// The largest 20-bit value. It has no effect here because rolling code is unsupported.
        /// </summary>
        public uint MaxRollingCodeValue { get; } = 0xFFFFF;

        /// <summary>
        /// Auto-properties with no initializer, so these stay false unless a subclass overrides the
        /// virtual ones.
        /// </summary>
        public bool SupportSPIFlash { get; }
        public virtual bool SupportTestCodeMode { get; }

        public bool OtpLicenseCompatible { get; }

        public virtual bool UseMcuTrimConfig { get; }

        /// <summary>
        /// Get the multiple of Rombus
        /// </summary>
        public int RombusWidth(Otp otp)
        {
            // A chip with no family info reports a width of 0 rather than throwing.
            if ((otp.FamilyInfo == null)) return 0;
            return otp.FamilyInfo.RombusWidth;
        }

        public int OtpConfigSizeInByte(Otp otp)
        {
            return 0;
        }
        public virtual bool SupportCodeChecksum(Otp otp)
        {
            return false;
        }
        public virtual List<int> CodeChecksumAddress(Otp otp)
        {
            return new List<int>();
        }

        /// <summary>
        /// Get result and result checksum
        /// </summary>
        public virtual CodeChecksumResult CalculateCodeChecksum(Otp otp, byte[] romData)
        {
            return new CodeChecksumResult(false, 0);
        }

        public virtual Dictionary<int, byte> OptionCompareIgnoreAddress(Otp otp)
        {
            return new Dictionary<int, byte>();
        }


        /// <summary>
        /// The getter builds a new dictionary on every read, so a caller that edits the result does
        /// not change what the next caller gets.
        /// </summary>
        public virtual Dictionary<TrimOptionItem, TrimOption> TrimOptionSetting => new Dictionary<TrimOptionItem, TrimOption>
        {
            {TrimOptionItem.Trim, new TrimOption(8)},
            {TrimOptionItem.NoTrim, new TrimOption(0) }
        };

        /// <summary>
        /// Ignores otp and isDownload; the whole buffer length is used for both directions.
        /// </summary>
        public long OtpBufferDataLength(IBuffer buffer, Otp otp, bool isDownload)
        {
            return buffer.Length;
        }

        public virtual bool SupportPWMAntiNoiseChange(Otp otp)
        {
            return false;
        }

        public virtual CSIOTPCommand_VerC GetCommandOtpWriterVerC(Otp otp, USBKernel kernel)
        {
            return new CSIOTPCommand_VerC(kernel);
        }

        public virtual SupportDeviceResult SupportOTPDevice(Otp otp, IOTPDevice device)
        {
            // Three writer types are always listed. The fourth depends on the chip: EV-generation
            // chips add EVCHIP, and every other generation adds FDB.
            var info = new List<DeviceType>
            {
                DeviceType.SMART_WRITER_VERA, DeviceType.OTP_WRITER_VERC, DeviceType.MULTI_OTP_WRITER,
                otp.Generation == ChipGeneration.EV ? DeviceType.EVCHIP : DeviceType.FDB
            };

            return new SupportDeviceResult(device, info);
        }

        public bool CheckOtpConfigCard(Otp otp)
        {
            return false;
        }

        public bool IsPhaseOutChip(Otp otp)
        {
            return false;
        }

        public virtual bool SupportISP(Otp otp)
        {
            return false;
        }

        /// <summary>
        /// Both flags false: no ISP step applies.
        /// </summary>
        public Tuple<bool, bool> ISP_Function(Otp otp, byte[] chipData)
        {
            return Tuple.Create(false, false);
        }

        public bool SupportFTRamTest(Otp otp)
        {
            return false;
        }

        public OtpId AccordingMixedChip(Otp otp)
        {
            return OtpId.Invalid;
        }

        public bool SupportMixedChipDownload(IBinFile binFile)
        {
            return false;
        }
        #endregion
    }
}
