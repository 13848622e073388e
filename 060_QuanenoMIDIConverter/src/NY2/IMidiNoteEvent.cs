/*
 * Note on or off, with note number and velocity taken from its two data bytes.
 */
namespace Quaneno.MIDIConverter.NY2
{
    interface IMidiNoteEvent : IMidiChannelEvent, IMidiEvent
    {
        int NoteNumber { get; set; }

        int Velocity { get; set; }
    }
}
