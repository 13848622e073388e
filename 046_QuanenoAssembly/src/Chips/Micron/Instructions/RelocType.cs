/*
 * Whether a relocated operand is stored as an absolute or a relative value.
 */
namespace Quaneno.Assembly.Chips.Micron.Instructions
{
    internal enum RelocType
    {
        Absolute,
        Relative,
    }
}
