/*
 * Section groups for automatic linker scripts, each tagged by SectionName with one or more section
 * names; Program and Sfr list several names, so several section names belong to one group.
 */
namespace Quaneno.Assembly.Linker
{
    using AutoScript.Util;

    internal enum AutoSectionName
    {
        /// <summary>
        /// Members have implicit values 0 through 15 in declaration order.
        /// </summary>
        [SectionName("vector")]
        Vector,
        [SectionName("cb_section")]
        ConfigBlock,
        [SectionName("touch_config")]
        TouchConfig,
        [SectionName("scale_diff")]
        DiffScale,
        [SectionName("scale_non_diff")]
        NonDiffScale,
        [SectionName("scale_bit4")]
        Bit4Scale,
        [SectionName("scale_bit5")]
        Bit5Scale,
        [SectionName("program", ".text", "code", "resource")]
        Program,
        [SectionName("sfr", "sfr_buffer")]
        Sfr,
        [SectionName("zp_mem")]
        ZeroPage,
        [SectionName("stack_mem")]
        StackSRam,
        [SectionName("lcd", "lcd_buffer")]
        LcdBuffer,
        [SectionName("testprogram")]
        TestProgram,
        [SectionName("scale_table")]
        ScaleTable,
        [SectionName("bankrom", "voicerom")]
        BankRom,
        [SectionName("__padding1")]
        Padding1
    }
}
