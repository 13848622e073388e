/*
 * Base of every event MidiFile parses: status type, absolute tick time within its track, and delta
 * ticks.
 */
namespace Quaneno.MIDIConverter.NY2
{
    internal interface IMidiEvent
    {
        E_MidiEvents EventType { get; set; }

        ulong Time { get; set; }

        ulong DeltaTime { get; set; }
    }
}
