/*
 * System clock frequencies in hertz from 12 to 48 MHz; for example, Freq_24M is 24,000,000.
 */
namespace Quaneno.MIDIConverter.Core
{
    static class MidiSystemClock
    {
        public const int Freq_12M = 12000000;
        public const int Freq_16M = 16000000;
        public const int Freq_24M = 24000000;
        public const int Freq_32M = 32000000;
        public const int Freq_40M = 40000000;
        public const int Freq_48M = 48000000;
    }
}
