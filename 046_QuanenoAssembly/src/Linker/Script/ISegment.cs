/*
 * Segment from the linker script with its load and run names, start, offset and memory type.
 */
namespace Quaneno.Assembly.Linker.Script
{
    internal interface ISegment
    {
        string Name { get; }

        bool Define { get; }

        string Load { get; }

        int Offset { get; }

        string Run { get; }

        int Start { get; }

        bool Omission { get; }

        MemType Type { get; }
    }
}
