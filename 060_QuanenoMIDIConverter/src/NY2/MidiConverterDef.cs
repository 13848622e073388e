/*
 * Fixed timing constants shared through static read-only properties.
 */
namespace Quaneno.MIDIConverter.NY2
{
    class MidiConverterDef
    {
        static public uint TickBase
        {
            get
            {
                return 48;
            }
        }

        static public double SystemTimerBase
        {
            get
            {
                return 2.048;
            }
        }
    }
}
