/*
 * Read-only relocation description for one operand: type, offsets, width, and instruction bus and
 * word sizes.
 */
namespace Quaneno.Assembly.Chips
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
