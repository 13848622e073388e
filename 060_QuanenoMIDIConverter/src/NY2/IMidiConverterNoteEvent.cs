/*
 * Converter-side note event: on or off, normal or percussion, with instrument, pitch and an E_ADDC
 * code.
 */
namespace Quaneno.MIDIConverter.NY2
{
    internal interface IMidiConverterNoteEvent : IMidiConverterEvent
    {
        E_MidiConverterNoteEvents NoteEventType { get; set; }

        E_MidiConverterNoteType NoteType { get; set; }

        int Instrument { get; set; }

        int Pitch { get; set; }

        E_ADDC ADDC { get; set; }
    }
}
