/*
 * Controller change event: MidiFile stores the controller number and value data bytes as read.
 */
namespace Quaneno.MIDIConverter.NY2
{
    interface IMidiControlerEvent : IMidiChannelEvent, IMidiEvent
    {
        int ControlerNumber { get; set; }

        int Value { get; set; }
    }
}
