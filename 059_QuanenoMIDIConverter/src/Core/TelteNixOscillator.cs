/*
 * Each step up by one doubles the frequency in the name, from 62500 at 0 to 8000000 at 7.
 */
namespace Quaneno.MIDIConverter.Core
{
    public enum TelteNixOscillator
    {
        Osc_62500 = 0,

        Osc_125000 = 1,

        Osc_250000 = 2,

        Osc_500000 = 3,

        Osc_1000000 = 4,

        Osc_2000000 = 5,

        Osc_4000000 = 6,

        Osc_8000000 = 7,
    }
}
