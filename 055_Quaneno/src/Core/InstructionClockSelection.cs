using System.ComponentModel;

namespace Quaneno.Core
{
    /// <summary>
    /// Instruction clock setting.
    /// </summary>
    public enum InstructionClockSelection
    {
        /// <summary>
        /// The select of 2 clock.
        /// </summary>
        [Description("2")]
        Clock2 = 2,
        /// <summary>
        /// The select of 4 clock.
        /// </summary>
        [Description("4")]
        Clock4 = 4,
        /// <summary>
        /// The select of 8 clock.
        /// </summary>
        [Description("8")]
        Clock8 = 8,
        /// <summary>
        /// Not set.
        /// </summary>
        [Description("Not set")]
        UNKNOWN = -1,

        // Names the tools use: one that respells or restates a member above shares its value.
        /// <summary>Another name for Clock2.</summary>
        Clk2T = Clock2,
        /// <summary>Another name for Clock4.</summary>
        Clk4T = Clock4,
        /// <summary>Default</summary>
        [Description("Default")]
        Default = 9,
        /// <summary>Div1</summary>
        [Description("Div1")]
        Div1 = 10,
        /// <summary>Div16</summary>
        [Description("Div16")]
        Div16 = 11,
        /// <summary>Div2</summary>
        [Description("Div2")]
        Div2 = 12,
        /// <summary>Div4</summary>
        [Description("Div4")]
        Div4 = 13,
        /// <summary>Duty16</summary>
        [Description("Duty16")]
        Duty16 = 14,
        /// <summary>Duty8</summary>
        [Description("Duty8")]
        Duty8 = 15,
        /// <summary>F2_2</summary>
        [Description("F2_2")]
        F2_2 = 16,
        /// <summary>F4_4</summary>
        [Description("F4_4")]
        F4_4 = 17,
        /// <summary>Fhirc</summary>
        [Description("Fhirc")]
        Fhirc = 18,
        /// <summary>Fosc16</summary>
        [Description("Fosc16")]
        Fosc16 = 19,
        /// <summary>Fosc_Div_12</summary>
        [Description("Fosc_Div_12")]
        Fosc_Div_12 = 20,
        /// <summary>Fosc_Div_4</summary>
        [Description("Fosc_Div_4")]
        Fosc_Div_4 = 21,
        /// <summary>Another name for Clock4.</summary>
        FourClocksPerInstruction = Clock4,
        /// <summary>Another name for Clock2.</summary>
        Freq2 = Clock2,
        /// <summary>Another name for Clock4.</summary>
        Freq4 = Clock4,
        /// <summary>Fsys</summary>
        [Description("Fsys")]
        Fsys = 22,
        /// <summary>HIRCDividedBy4</summary>
        [Description("HIRCDividedBy4")]
        HIRCDividedBy4 = 23,
        /// <summary>Another name for Clock2.</summary>
        MainClock_2T = Clock2,
        /// <summary>Another name for Clock4.</summary>
        MainClock_4T = Clock4,
        /// <summary>Sys_32768</summary>
        [Description("Sys_32768")]
        Sys_32768 = 24,
        /// <summary>Sys_8192</summary>
        [Description("Sys_8192")]
        Sys_8192 = 25,
        /// <summary>Another name for Clock2.</summary>
        TwoClocksPerInstruction = Clock2,
        /// <summary>X2_RC</summary>
        [Description("X2_RC")]
        X2_RC = 26,
        /// <summary>X4_RC</summary>
        [Description("X4_RC")]
        X4_RC = 27,
        /// <summary>XtalDividedBy2</summary>
        [Description("XtalDividedBy2")]
        XtalDividedBy2 = 28,
        /// <summary>_16T</summary>
        [Description("_16T")]
        _16T = 29,
        /// <summary>Another name for Clock2.</summary>
        _2T = Clock2
    }
}
