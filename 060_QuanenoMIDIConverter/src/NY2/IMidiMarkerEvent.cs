/*
 * Marker meta event; MidiFile builds Text by casting each data byte to a char.
 */
namespace Quaneno.MIDIConverter.NY2
{
    interface IMidiMarkerEvent : IMidiMetaEvent, IMidiEvent
    {
        string Text { get; set; }
    }
}
