/*
 * Lists IR frequency choices, each with a Description label that gives the frequency as text; the
 * numeric values are not the frequencies themselves. OTHERS is 0, DISABLE is 1 and UNKNOWN is -1.
 * Each member below the alias comment either repeats a value above, in which case it carries no
 * Description of its own, or takes a new value counting up by one from Default at 1048577, which
 * is one above FREQ_1000.
 */
using System.ComponentModel;

namespace Quaneno.Core
{
    /// <summary>
    /// IR frequency.
    /// </summary>
    public enum IrFreq
    {
        [Description("1000 KHz")]
        FREQ_1000 = 1048576,
        [Description("500 KHz")]
        FREQ_500 = 327680,
        [Description("333.33 KHz")]
        FREQ_333_33 = 209715,
        [Description("250 KHz")]
        FREQ_250 = 151552,
        [Description("200 KHz")]
        FREQ_200 = 131072,
        [Description("166.67 KHz")]
        FREQ_166_67 = 91751,
        [Description("142.86 KHz")]
        FREQ_142_86 = 82566,
        [Description("125 KHz")]
        FREQ_125 = 75008,
        [Description("111.11 KHz")]
        FREQ_111_11 = 69905,
        [Description("100 KHz")]
        FREQ_100 = 65536,
        [Description("90.91 KHz")]
        FREQ_90_91 = 37009,
        [Description("83.33 KHz")]
        FREQ_83_33 = 33587,
        [Description("76.92 KHz")]
        FREQ_76_92 = 30354,
        [Description("71.43 KHz")]
        FREQ_71_43 = 28995,
        [Description("66.67 KHz")]
        FREQ_66_67 = 26215,
        [Description("62.5 KHz")]
        FREQ_62_50 = 25168,
        [Description("58.82 KHz")]
        FREQ_58_82 = 22658,
        [Description("55.56 KHz")]
        FREQ_55_56 = 21862,
        [Description("52.63 KHz")]
        FREQ_52_63 = 21091,
        [Description("50 KHz")]
        FREQ_50 = 20480,
        [Description("47.62 KHz")]
        FREQ_47_62 = 18274,
        [Description("45.46 KHz")]
        FREQ_45_46 = 17734,
        [Description("43.48 KHz")]
        FREQ_43_48 = 17224,
        [Description("41.67 KHz")]
        FREQ_41_67 = 16743,
        /// <summary>
        /// The values do not rise with the labelled frequency: FREQ_40 is 262144, while FREQ_41_67
        /// is 16743 and FREQ_38_46 is 14406, so ordering members by value does not order them by
        /// frequency.
        /// </summary>
        [Description("40 KHz")]
        FREQ_40 = 262144,
        [Description("38.46 KHz")]
        FREQ_38_46 = 14406,
        [Description("37.04 KHz")]
        FREQ_37_04 = 14084,
        [Description("35.71 KHz")]
        FREQ_35_71 = 13681,
        [Description("34.48 KHz")]
        FREQ_34_48 = 13384,
        [Description("33.33 KHz")]
        FREQ_33_33 = 13107,
        [Description("32.26 KHz")]
        FREQ_32_26 = 12838,
        [Description("31.25 KHz")]
        FREQ_31_25 = 12581,
        [Description("Others")]
        OTHERS = 0,
        [Description("Disable")]
        DISABLE = 1,
        [Description("Not set")]
        UNKNOWN = -1,

        // Names the tools use: one that respells or restates a member above shares its value.
        [Description("Default")]
        Default = 1048577,
        /// <summary>
        /// F37_04 and the other bare aliases equal an existing member, so Enum.ToString on that
        /// value may return either name, and reading Description through the alias's own field
        /// finds nothing. _38Khz, Int38k, KHZ_38_5, F38_46 and Freq_38_46K are all 14406.
        /// </summary>
        F37_04 = FREQ_37_04,
        F38_46 = FREQ_38_46,
        F40_00 = FREQ_40,
        F41_67 = FREQ_41_67,
        F43_48 = FREQ_43_48,
        F45_46 = FREQ_45_46,
        F55_56 = FREQ_55_56,
        [Description("F_13_248MHz")]
        F_13_248MHz = 1048578,
        [Description("Fmax_36p0k")]
        Fmax_36p0k = 1048579,
        [Description("Fmax_7p2k")]
        Fmax_7p2k = 1048580,
        [Description("Freq28khz")]
        Freq28khz = 1048581,
        Freq_37_04K = FREQ_37_04,
        Freq_38_46K = FREQ_38_46,
        [Description("Freq_40M_DIV64")]
        Freq_40M_DIV64 = 1048582,
        Freq_41_67K = FREQ_41_67,
        Freq_43_48K = FREQ_43_48,
        Freq_45_46K = FREQ_45_46,
        Freq_55_56K = FREQ_55_56,
        [Description("Frequency1417")]
        Frequency1417 = 1048583,
        Int32k = FREQ_32_26,
        Int33k = FREQ_33_33,
        Int38k = FREQ_38_46,
        IrFreq77K = FREQ_76_92,
        [Description("IrFreqDefault")]
        IrFreqDefault = 1048584,
        KHZ_125 = FREQ_125,
        KHZ_38_5 = FREQ_38_46,
        KHZ_55_5 = FREQ_55_56,
        _38Khz = FREQ_38_46,
        _40Khz = FREQ_40,
        _56Khz = FREQ_55_56,
        [Description("_75_00_KHz")]
        _75_00_KHz = 1048585,
        /// <summary>
        /// f150, at 1048586, is the last value in the sequence that starts at Default; a new
        /// distinct member must avoid every number used above, or it becomes an alias.
        /// </summary>
        [Description("f150")]
        f150 = 1048586
    }
}
