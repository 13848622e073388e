/*
 * Describes how an operand is patched: absolute or relative, its position and offset, its bit
 * width, and the instruction bus and word sizes.
 */
namespace Quaneno.Assembly.Chips.Micron.Instructions
{
    internal interface IRelocInfo
    {
        RelocType RelType { get; }

        int TextOffset { get; }

        int Offset { get; }

        int Width { get; }

        int InstBusWidth { get; }

        int InstWordLength { get; }
    }
}
