/*
 * Adds the channel number, which MidiFile takes from the status byte's low nibble, giving 0 to 15.
 */
namespace Quaneno.MIDIConverter.NY2
{
    interface IMidiChannelEvent : IMidiEvent
    {
        int Channel { get; set; }
    }
}
