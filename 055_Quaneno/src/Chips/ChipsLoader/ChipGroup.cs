/*
 * Lists the chip families for internal use; members take implicit values from zero, so Unknown is
 * zero.
 */
namespace Quaneno.Chips.ChipsLoader
{
    /// <summary>
    /// Chips' family
    /// </summary>
    internal enum ChipGroup
    {
        Unknown,
        NY4,
        NY5,
        NY6,
        VALRATRA,
        NY8A1K,
        NY8A2K,
        TELTENIX,
        NY9,
        NXP
    }
}
