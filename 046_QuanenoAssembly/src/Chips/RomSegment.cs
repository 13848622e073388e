/*
 * Holds a ROM address range as a start value and an end value.
 */
namespace Quaneno.Assembly.Chips
{
    class RomSegment
    {
        public int Start { get; set; }

        public int End { get; set; }
    }
}
