using System.ComponentModel;

namespace Quaneno.Core
{
    /// <summary>
    /// IRC frequency.
    /// </summary>
    public enum IrcFreq
    {
        /// <summary>
        /// 32 MHz.
        /// </summary>
        [Description("32MHz")]
        FREQ_32 = 204800,
        /// <summary>
        /// 24 MHz.
        /// </summary>
        [Description("24MHz")]
        FREQ_24 = 147456,
        /// <summary>
        /// 20.8 MHz
        /// </summary>
        [Description("20.8MHz")]
        FREQ_20_8 = 133120,
        /// <summary>
        /// 20 MHz.
        /// </summary>
        [Description("20MHz")]
        FREQ_20 = 131072,
        /// <summary>
        /// 19.2 MHz.
        /// </summary>
        [Description("19.2MHz")]
        FREQ_19_2 = 102912,
        /// <summary>
        /// 16 MHz.
        /// </summary>
        [Description("16MHz")]
        FREQ_16 = 90112,
        /// <summary>
        /// 14.4 MHz.
        /// </summary>
        [Description("14.4MHz")]
        FREQ_14_4 = 82944,
        /// <summary>
        /// 13.6 MHz.
        /// </summary>
        [Description("13.6MHz")]
        FREQ_13_6 = 79360,
        /// <summary>
        /// 12 MHz.
        /// </summary>
        [Description("12MHz")]
        FREQ_12 = 73728,
        /// <summary>
        /// 10 MHz.
        /// </summary>
        [Description("10MHz")]
        FREQ_10 = 65536,
        /// <summary>
        /// 8 MHz.
        /// </summary>
        [Description("8MHz")]
        FREQ_8 = 32768,
        /// <summary>
        /// 6 MHz.
        /// </summary>
        [Description("6MHz")]
        FREQ_6 = 24576,
        /// <summary>
        /// 4 MHz.
        /// </summary>
        [Description("4MHz")]
        FREQ_4 = 16384,
        /// <summary>
        /// 2 MHz.
        /// </summary>
        [Description("2MHz")]
        FREQ_2 = 8192,
        /// <summary>
        /// 1 MHz.
        /// </summary>
        [Description("1MHz")]
        FREQ_1 = 4096,
        /// <summary>
        /// 455 KHz.
        /// </summary>
        [Description("455KHz")]
        FREQ_0_455 = 1109,
        /// <summary>
        /// Not set.
        /// </summary>
        [Description("Not set")]
        UNKNOWN = -1,

        // Names the tools use: one that respells or restates a member above shares its value.
        /// <summary>Crystal32K</summary>
        [Description("Crystal32K")]
        Crystal32K = 204801,
        /// <summary>Another name for FREQ_8.</summary>
        EightMHz = FREQ_8,
        /// <summary>Another name for FREQ_16.</summary>
        F16MHz = FREQ_16,
        /// <summary>Another name for FREQ_24.</summary>
        F24MHz = FREQ_24,
        /// <summary>F4096K</summary>
        [Description("F4096K")]
        F4096K = 204802,
        /// <summary>Another name for FREQ_19_2.</summary>
        FREQ_102912_HZ = FREQ_19_2,
        /// <summary>Another name for FREQ_20_8.</summary>
        FREQ_133120_HZ = FREQ_20_8,
        /// <summary>Another name for FREQ_4.</summary>
        FREQ_16384_HZ = FREQ_4,
        /// <summary>Another name for FREQ_13_6.</summary>
        FREQ_79360_HZ = FREQ_13_6,
        /// <summary>Another name for FREQ_14_4.</summary>
        FREQ_82944_HZ = FREQ_14_4,
        /// <summary>Another name for FREQ_16.</summary>
        FREQ_90112_HZ = FREQ_16,
        /// <summary>Another name for FREQ_19_2.</summary>
        F_102912 = FREQ_19_2,
        /// <summary>Another name for FREQ_0_455.</summary>
        F_1109 = FREQ_0_455,
        /// <summary>Another name for FREQ_20.</summary>
        F_131072 = FREQ_20,
        /// <summary>Another name for FREQ_20_8.</summary>
        F_133120 = FREQ_20_8,
        /// <summary>Another name for FREQ_24.</summary>
        F_147456 = FREQ_24,
        /// <summary>Another name for FREQ_4.</summary>
        F_16384 = FREQ_4,
        /// <summary>Another name for FREQ_6.</summary>
        F_24576 = FREQ_6,
        /// <summary>Another name for FREQ_8.</summary>
        F_32768 = FREQ_8,
        /// <summary>Another name for FREQ_1.</summary>
        F_4096 = FREQ_1,
        /// <summary>Another name for FREQ_10.</summary>
        F_65536 = FREQ_10,
        /// <summary>Another name for FREQ_12.</summary>
        F_73728 = FREQ_12,
        /// <summary>Another name for FREQ_13_6.</summary>
        F_79360 = FREQ_13_6,
        /// <summary>Another name for FREQ_2.</summary>
        F_8192 = FREQ_2,
        /// <summary>Another name for FREQ_14_4.</summary>
        F_82944 = FREQ_14_4,
        /// <summary>Another name for FREQ_16.</summary>
        F_90112 = FREQ_16,
        /// <summary>Fclk130M</summary>
        [Description("Fclk130M")]
        Fclk130M = 204803,
        /// <summary>Fclk24M</summary>
        [Description("Fclk24M")]
        Fclk24M = 204804,
        /// <summary>Fclk32M</summary>
        [Description("Fclk32M")]
        Fclk32M = 204805,
        /// <summary>Fclk65M</summary>
        [Description("Fclk65M")]
        Fclk65M = 204806,
        /// <summary>Fclk72M</summary>
        [Description("Fclk72M")]
        Fclk72M = 204807,
        /// <summary>Fclk90M</summary>
        [Description("Fclk90M")]
        Fclk90M = 204808,
        /// <summary>Another name for FREQ_4.</summary>
        FourMHz = FREQ_4,
        /// <summary>Another name for FREQ_19_2.</summary>
        Freq102912 = FREQ_19_2,
        /// <summary>Another name for FREQ_20.</summary>
        Freq131K = FREQ_20,
        /// <summary>Another name for FREQ_20_8.</summary>
        Freq133120 = FREQ_20_8,
        /// <summary>Another name for FREQ_4.</summary>
        Freq16384 = FREQ_4,
        /// <summary>Another name for FREQ_4.</summary>
        Freq16K = FREQ_4,
        /// <summary>Another name for FREQ_8.</summary>
        Freq32K = FREQ_8,
        /// <summary>Another name for FREQ_1.</summary>
        Freq4K = FREQ_1,
        /// <summary>Another name for FREQ_13_6.</summary>
        Freq79360 = FREQ_13_6,
        /// <summary>Another name for FREQ_14_4.</summary>
        Freq82944 = FREQ_14_4,
        /// <summary>Another name for FREQ_2.</summary>
        Freq8K = FREQ_2,
        /// <summary>Another name for FREQ_16.</summary>
        Freq90112 = FREQ_16,
        /// <summary>Another name for FREQ_16.</summary>
        Freq90K = FREQ_16,
        /// <summary>Another name for FREQ_16.</summary>
        High90K = FREQ_16,
        /// <summary>Another name for FREQ_4.</summary>
        Hz_16384 = FREQ_4,
        /// <summary>Another name for FREQ_6.</summary>
        Hz_24576 = FREQ_6,
        /// <summary>Another name for FREQ_10.</summary>
        IRC_10MHz = FREQ_10,
        /// <summary>IRC_11_88M</summary>
        [Description("IRC_11_88M")]
        IRC_11_88M = 204809,
        /// <summary>Another name for FREQ_12.</summary>
        IRC_12MHz = FREQ_12,
        /// <summary>IRC_12_P5_96M</summary>
        [Description("IRC_12_P5_96M")]
        IRC_12_P5_96M = 204810,
        /// <summary>IRC_13MHz</summary>
        [Description("IRC_13MHz")]
        IRC_13MHz = 204811,
        /// <summary>IRC_14MHz</summary>
        [Description("IRC_14MHz")]
        IRC_14MHz = 204812,
        /// <summary>Another name for FREQ_16.</summary>
        IRC_16MHz = FREQ_16,
        /// <summary>IRC_19MHz</summary>
        [Description("IRC_19MHz")]
        IRC_19MHz = 204813,
        /// <summary>Another name for FREQ_20.</summary>
        IRC_20MHz = FREQ_20,
        /// <summary>Another name for FREQ_24.</summary>
        IRC_24MHz = FREQ_24,
        /// <summary>Another name for FREQ_6.</summary>
        IRC_6MHz = FREQ_6,
        /// <summary>Another name for FREQ_8.</summary>
        IRC_8MHz = FREQ_8,
        /// <summary>IRC_9_46M</summary>
        [Description("IRC_9_46M")]
        IRC_9_46M = 204814,
        /// <summary>Another name for FREQ_16.</summary>
        Ir16M = FREQ_16,
        /// <summary>Ir32K</summary>
        [Description("Ir32K")]
        Ir32K = 204815,
        /// <summary>Another name for FREQ_8.</summary>
        Ir8M = FREQ_8,
        /// <summary>Another name for FREQ_20.</summary>
        Irc131k = FREQ_20,
        /// <summary>Another name for FREQ_12.</summary>
        Irc73k = FREQ_12,
        /// <summary>Another name for FREQ_16.</summary>
        Irc90k = FREQ_16,
        /// <summary>Another name for FREQ_20.</summary>
        IrcFreq128K = FREQ_20,
        /// <summary>Another name for FREQ_16.</summary>
        IrcFreq90K = FREQ_16,
        /// <summary>Irch</summary>
        [Description("Irch")]
        Irch = 204816,
        /// <summary>Ircm</summary>
        [Description("Ircm")]
        Ircm = 204817,
        /// <summary>Another name for FREQ_1.</summary>
        Low4K = FREQ_1,
        /// <summary>Another name for FREQ_2.</summary>
        M002 = FREQ_2,
        /// <summary>Another name for FREQ_4.</summary>
        M004 = FREQ_4,
        /// <summary>Another name for FREQ_8.</summary>
        M008 = FREQ_8,
        /// <summary>Another name for FREQ_16.</summary>
        M016 = FREQ_16,
        /// <summary>Another name for FREQ_24.</summary>
        M024 = FREQ_24,
        /// <summary>Another name for FREQ_13_6.</summary>
        M13P6 = FREQ_13_6,
        /// <summary>Another name for FREQ_14_4.</summary>
        M14P4 = FREQ_14_4,
        /// <summary>Another name for FREQ_19_2.</summary>
        M19P2 = FREQ_19_2,
        /// <summary>Another name for FREQ_20_8.</summary>
        M20P8 = FREQ_20_8,
        /// <summary>Another name for FREQ_20.</summary>
        Mhz131P072 = FREQ_20,
        /// <summary>Another name for FREQ_4.</summary>
        Mhz16P384 = FREQ_4,
        /// <summary>Another name for FREQ_6.</summary>
        Mhz24P576 = FREQ_6,
        /// <summary>Another name for FREQ_8.</summary>
        Mhz32P768 = FREQ_8,
        /// <summary>Another name for FREQ_1.</summary>
        Mhz4P096 = FREQ_1,
        /// <summary>Another name for FREQ_10.</summary>
        Mhz65P536 = FREQ_10,
        /// <summary>Another name for FREQ_12.</summary>
        Mhz73P728 = FREQ_12,
        /// <summary>Another name for FREQ_16.</summary>
        Mhz90P112 = FREQ_16,
        /// <summary>Another name for FREQ_4.</summary>
        Middle16K = FREQ_4,
        /// <summary>Another name for FREQ_8.</summary>
        Middle32K = FREQ_8,
        /// <summary>Another name for FREQ_2.</summary>
        Middle8K = FREQ_2,
        /// <summary>Another name for FREQ_1.</summary>
        OneMHz = FREQ_1,
        /// <summary>PLL4096Hz</summary>
        [Description("PLL4096Hz")]
        PLL4096Hz = 204818,
        /// <summary>Another name for FREQ_16.</summary>
        SixteenMHz = FREQ_16,
        /// <summary>Another name for FREQ_20.</summary>
        _131072 = FREQ_20,
        /// <summary>Another name for FREQ_20.</summary>
        _131072Mhz = FREQ_20,
        /// <summary>_1_109Mhz</summary>
        [Description("_1_109Mhz")]
        _1_109Mhz = 204819,
        /// <summary>Another name for FREQ_6.</summary>
        _24576 = FREQ_6,
        /// <summary>Another name for FREQ_24.</summary>
        _24Mhz = FREQ_24,
        /// <summary>Another name for FREQ_8.</summary>
        _32768 = FREQ_8,
        /// <summary>Another name for FREQ_32.</summary>
        _32Mhz = FREQ_32,
        /// <summary>Another name for FREQ_10.</summary>
        _65536 = FREQ_10,
        /// <summary>_65Mhz</summary>
        [Description("_65Mhz")]
        _65Mhz = 204820,
        /// <summary>Another name for FREQ_12.</summary>
        _73728 = FREQ_12,
        /// <summary>Another name for FREQ_12.</summary>
        _73728Mhz = FREQ_12,
        /// <summary>Another name for FREQ_16.</summary>
        _90112 = FREQ_16,
        /// <summary>Another name for FREQ_16.</summary>
        _90112Mhz = FREQ_16,
        /// <summary>eightGen</summary>
        [Description("eightGen")]
        eightGen = 204821,
        /// <summary>fiveGen</summary>
        [Description("fiveGen")]
        fiveGen = 204822,
        /// <summary>fourGen</summary>
        [Description("fourGen")]
        fourGen = 204823,
        /// <summary>high6M</summary>
        [Description("high6M")]
        high6M = 204824,
        /// <summary>sevenGen</summary>
        [Description("sevenGen")]
        sevenGen = 204825,
        /// <summary>sixGen</summary>
        [Description("sixGen")]
        sixGen = 204826,
        /// <summary>sixteenthGen</summary>
        [Description("sixteenthGen")]
        sixteenthGen = 204827,
        /// <summary>threeGen</summary>
        [Description("threeGen")]
        threeGen = 204828,
        FREQ_131072_HZ = FREQ_20,
        K128 = FREQ_20,
        [Description("Xtal8_192MHz")]
        Xtal8_192MHz = 204829
    }
}
