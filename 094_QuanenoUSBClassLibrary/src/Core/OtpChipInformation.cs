/*
 * Record of an OTP chip's feature support and the values read for it: code checksum, rolling code,
 * enforce-program flag and MTP program count. Support flags are derived in the constructor from
 * the OTP's FamilyInfo and from ChipInformationService. ISP state is filled in afterwards through
 * SetISPStatus.
 */
using Quaneno.Core;

namespace Quaneno.USBClassLibrary.Core
{
    public class OtpChipInformation
    {
        public OtpId OtpId { get; } = OtpId.Unknown;
        public bool ReleaseMode { get; } = true;
        internal OtpChipInformation(Otp otp, ISPIFlash spiFlash, int codeChecksum, int rollingCode, bool enforceProgram, bool hasCodeChecksum, bool hasRollingCode, bool releaseMode, int mtpTimes = -1)
        {
            // For an Unknown OTP id, OtpId stays Unknown and Protected and every Support and Has
            // flag stay false, though the raw values below are still stored.
            if (otp.Id != OtpId.Unknown)
            {
                OtpId = otp.Id;
                Protected = otp.IsProtected;
                // Checksum support comes from either a CodeChecksumBit or the chip-constant entry;
                // rolling code needs both the service and a RollingCode field.
                SupportCodeChecksum = otp.FamilyInfo.CodeChecksumBit != null || ChipInformationService.SupportCodeChecksum(otp);
                SupportEnforceProgram = otp.FamilyInfo.EnforceProgramBit != null;
                SupportRollingCode = ChipInformationService.SupportRollingCode(otp.Family) && otp.FamilyInfo.RollingCode != null;
                SupportReleaseMode = otp.FamilyInfo.ReleaseModeBit != null;
                // Both 0 and 0xffffff (16,777,215) count as no checksum, even when hasCodeChecksum
                // is true.
                HasCodeChecksum = hasCodeChecksum && codeChecksum != 0 && codeChecksum != 0xffffff; //有開始燒錄才會更新Code Checksum
                HasRollindCode = hasRollingCode ;//有開始燒錄才會更新Rolling Code
            }
            SpiFlash = spiFlash;
            CodeChecksum = codeChecksum;
            EnforceProgram = enforceProgram;
            RollingCode = rollingCode;
            ReleaseMode = releaseMode;
            MtpProgramTimes = mtpTimes;
        }

        public ISPIFlash SpiFlash { get; }
        public bool Protected { get; }
        public bool SupportCodeChecksum { get; }
        public bool HasCodeChecksum { get; }
        public bool SupportRollingCode { get; }
        public bool HasRollindCode { get; }
        public bool SupportEnforceProgram { get; }
        public bool SupportReleaseMode { get; }
        public int CodeChecksum { get; }
        public int RollingCode { get; }
        public bool EnforceProgram { get; }
        public int MtpProgramTimes { get; }
        public bool SupportISP { get; private set; }
        public bool ISP_Enable { get; private set; }

        /// <summary>
        /// SupportISP and ISP_Enable read false until this is called.
        /// </summary>
        internal void SetISPStatus(bool supportISP, bool ispEnable)
        {
            SupportISP = supportISP;
            ISP_Enable = ispEnable;
        }
    }
}
