using System.ComponentModel;

namespace Quaneno.Core
{
    /// <summary>
    /// オシレータ設定を表す列挙型です。
    /// </summary>
    public enum OscMode
    {
        /// <summary>
        /// 内部＋外部オシレータ設定を表します。
        /// </summary>
        [Description("INT+EXT")]
        INT_EXT = 0,
        /// <summary>
        /// 内部オシレータ設定を表します。
        /// </summary>
        [Description("INT")]
        INT = 1,
        /// <summary>
        /// IRCオシレータ設定を表します。
        /// </summary>
        [Description("IRC")]
        IRC = 2,
        /// <summary>
        /// 外部オシレータ Crystal Mode High 設定を表現します。
        /// </summary>
        [Description("E_HXT")]
        E_HXT = 3,
        /// <summary>
        /// 外部オシレータ Crystal Mode Low 設定を表現します。
        /// </summary>
        [Description("E_LXT")]
        E_LXT = 4,
        /// <summary>
        /// 外部オシレータ Crystal Mode Normal 設定を表現します。
        /// </summary>
        [Description("E_XT")]
        E_XT = 5,
        /// <summary>
        /// オシレータ設定が不明であることを示します。
        /// </summary>
        UNKNOWN = -1,

        // Names the tools use: one that respells or restates a member above shares its value.
        /// <summary>Ceramic</summary>
        Ceramic = 6,
        /// <summary>Crystal</summary>
        Crystal = 7,
        /// <summary>CrystalX1</summary>
        CrystalX1 = 8,
        /// <summary>Another name for E_HXT.</summary>
        EHXT = E_HXT,
        /// <summary>Another name for E_XT.</summary>
        EXT = E_XT,
        /// <summary>EXTERNAL</summary>
        EXTERNAL = 9,
        /// <summary>EXTERNAL_OSCILLATOR</summary>
        EXTERNAL_OSCILLATOR = 10,
        /// <summary>EXT_R</summary>
        EXT_R = 11,
        /// <summary>Ertc</summary>
        Ertc = 12,
        /// <summary>Ertx2</summary>
        Ertx2 = 13,
        /// <summary>Ext32768</summary>
        Ext32768 = 14,
        /// <summary>ExtHighFreqCrystal</summary>
        ExtHighFreqCrystal = 15,
        /// <summary>ExtInt2LowFreqCrystal</summary>
        ExtInt2LowFreqCrystal = 16,
        /// <summary>ExtLowFreqCrystal</summary>
        ExtLowFreqCrystal = 17,
        /// <summary>Another name for EXTERNAL.</summary>
        External = EXTERNAL,
        /// <summary>ExternalFrequency</summary>
        ExternalFrequency = 18,
        /// <summary>ExternalHxt</summary>
        ExternalHxt = 19,
        /// <summary>ExternalLowOscillator</summary>
        ExternalLowOscillator = 20,
        /// <summary>ExternalLxt</summary>
        ExternalLxt = 21,
        /// <summary>Another name for EXTERNAL_OSCILLATOR.</summary>
        ExternalOscillator = EXTERNAL_OSCILLATOR,
        /// <summary>ExternalXt</summary>
        ExternalXt = 22,
        /// <summary>ExternalXtal</summary>
        ExternalXtal = 23,
        /// <summary>HXT</summary>
        HXT = 24,
        /// <summary>HighFrequencyCrystalOscillator</summary>
        HighFrequencyCrystalOscillator = 25,
        /// <summary>IHRCAsCrystal</summary>
        IHRCAsCrystal = 26,
        /// <summary>INTERNAL</summary>
        INTERNAL = 27,
        /// <summary>INTERNAL_EXTERNAL_HIGH_SPEED</summary>
        INTERNAL_EXTERNAL_HIGH_SPEED = 28,
        /// <summary>INTERNAL_EXTERNAL_LOW_SPEED</summary>
        INTERNAL_EXTERNAL_LOW_SPEED = 29,
        /// <summary>INTERNAL_EXTERNAL_OSCILLATOR</summary>
        INTERNAL_EXTERNAL_OSCILLATOR = 30,
        /// <summary>IVRC</summary>
        IVRC = 31,
        /// <summary>Ilrc32K</summary>
        Ilrc32K = 32,
        /// <summary>IncludePLL</summary>
        IncludePLL = 33,
        /// <summary>IntClass2LowFreqCrystal</summary>
        IntClass2LowFreqCrystal = 34,
        /// <summary>InternalHrc</summary>
        InternalHrc = 35,
        /// <summary>InternalLrc</summary>
        InternalLrc = 36,
        /// <summary>InternalOscillator</summary>
        InternalOscillator = 37,
        /// <summary>Another name for IRC.</summary>
        Irc = IRC,
        /// <summary>Ircm</summary>
        Ircm = 38,
        /// <summary>Ircosc</summary>
        Ircosc = 39,
        /// <summary>Ircx2</summary>
        Ircx2 = 40,
        /// <summary>LF_XTAL</summary>
        LF_XTAL = 41,
        /// <summary>LIRC</summary>
        LIRC = 42,
        /// <summary>LRC</summary>
        LRC = 43,
        /// <summary>LXT</summary>
        LXT = 44,
        /// <summary>LXTAL</summary>
        LXTAL = 45,
        /// <summary>LowFrequencyCrystalOscillator</summary>
        LowFrequencyCrystalOscillator = 46,
        /// <summary>LvrOsc8Or335K</summary>
        LvrOsc8Or335K = 47,
        /// <summary>NY8_PLL</summary>
        NY8_PLL = 48,
        /// <summary>NormalIrc</summary>
        NormalIrc = 49,
        /// <summary>OSC_Crc</summary>
        OSC_Crc = 50,
        /// <summary>OSC_Erc</summary>
        OSC_Erc = 51,
        /// <summary>OSC_LIC</summary>
        OSC_LIC = 52,
        /// <summary>OSC_Xtl</summary>
        OSC_Xtl = 53,
        /// <summary>PLL</summary>
        PLL = 54,
        /// <summary>RC</summary>
        RC = 55,
        /// <summary>RCH</summary>
        RCH = 56,
        /// <summary>RopCrystal</summary>
        RopCrystal = 57,
        /// <summary>Rtc</summary>
        Rtc = 58,
        /// <summary>SXT</summary>
        SXT = 59,
        /// <summary>S_LRC</summary>
        S_LRC = 60,
        /// <summary>Undefined</summary>
        Undefined = 61,
        /// <summary>Unspecified</summary>
        Unspecified = 62,
        /// <summary>VHRCoscillate</summary>
        VHRCoscillate = 63,
        /// <summary>XT</summary>
        XT = 64,
        /// <summary>XTAL</summary>
        XTAL = 65,
        /// <summary>XTL</summary>
        XTL = 66,
        /// <summary>Another name for XT.</summary>
        Xt = XT,
        /// <summary>Xtal32K</summary>
        Xtal32K = 67,
        /// <summary>Another name for XTL.</summary>
        Xtl = XTL,
        /// <summary>Xtl32768</summary>
        Xtl32768 = 68,
        /// <summary>Another name for RC.</summary>
        Rc = RC
    }
}
