/*
 * Enumerations for the converter's own event model: event kinds, note on or off, normal or
 * percussion notes, and the E_ADDC codes, whose unset value eADDC_Undefine is 0xFF.
 */
namespace Quaneno.MIDIConverter.NY2
{
    internal enum E_MidiConverterEvents
    {
        eMCE_Tempo = 0,
        eMCE_Marker,
        eMCE_None,
        eMCE_Note,
        eMCE_End,
    }

    internal enum E_MidiConverterNoteEvents
    {
        eMCNE_NoteOff = 0,
        eMCNE_NoteOn,
    }

    internal enum E_MidiConverterNoteType
    {
        eMCNT_Normal = 0,
        eMCNT_Percussion,
    }

    internal enum E_ADDC
    {
        eADDC_Continue = 0,
        eADDC_ContinueNoteOnRelease,
        eADDC_NoteOn,
        eADDC_NoteOnRelease,
        eADDC_Undefine = 0xFF,
    }
}
