/*
 * Key signature meta event; MidiFile stores SharpFlatSymbol signed, so flats are negative.
 */
namespace Quaneno.MIDIConverter.NY2
{
    interface IMidiKeySignatureEvent : IMidiMetaEvent, IMidiEvent
    {
        int SharpFlatSymbol { get; set; }

        E_MajorMinorSymbol MajorMinorSymbol { get; set; }
    }
}
