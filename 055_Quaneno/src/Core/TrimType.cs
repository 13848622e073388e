/*
 * Trim targets. IHRC, ILRC, VHRC and MTP_CLKIN take 0 to 3, and the tool names take 4 to 23 or
 * share an earlier value. No member means not set, so default(TrimType) is IHRC.
 */
using System.ComponentModel;

namespace Quaneno.Core
{
    public enum TrimType
    {
        /// <summary>
        /// The Description texts differ from the member names; IHRC, for example, shows
        /// "IHRC_TRIM_TOLERANCE". Mapping text back to a member has to compare against these
        /// strings.
        /// </summary>
        [Description("IHRC_TRIM_TOLERANCE")]
        IHRC,
        [Description("ILRC_TRIM_TOLERANCE")]
        ILRC,
        [Description("VHRC_TRIM_TOLERANCE")]
        VHRC,
        [Description("MTP_CLKIN_TOLERANCE")]
        MTP_CLKIN,

        // Names the tools use: one that respells or restates a member above shares its value.
        [Description("CLKIN")]
        CLKIN = 4,
        [Description("EEPROM")]
        EEPROM = 5,
        [Description("FR_MTP")]
        FR_MTP = 6,
        [Description("FVRC")]
        FVRC = 7,
        [Description("HighFrequency")]
        HighFrequency = 8,
        High_Frequency = HighFrequency,
        [Description("IHRC_LOW")]
        IHRC_LOW = 9,
        [Description("IVRC")]
        IVRC = 10,
        [Description("LowFrequency")]
        LowFrequency = 11,
        Low_Frequency = LowFrequency,
        [Description("LowerFrequency")]
        LowerFrequency = 12,
        [Description("MCU")]
        MCU = 13,
        [Description("MTPFR")]
        MTPFR = 14,
        [Description("Main")]
        Main = 15,
        [Description("MainTrim")]
        MainTrim = 16,
        [Description("OSCINT")]
        OSCINT = 17,
        [Description("RC_7_8M")]
        RC_7_8M = 18,
        [Description("RC_8M")]
        RC_8M = 19,
        [Description("Trim_1_AUTO")]
        Trim_1_AUTO = 20,
        [Description("VRC")]
        VRC = 21,
        [Description("VeryLowFrequency")]
        VeryLowFrequency = 22,
        [Description("XTLF")]
        XTLF = 23
    }
}
