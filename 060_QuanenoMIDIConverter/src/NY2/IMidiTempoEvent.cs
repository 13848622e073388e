/*
 * Tempo meta event; MidiFile builds MicrosecondPerBeat from its data bytes in big-endian order.
 */
namespace Quaneno.MIDIConverter.NY2
{
    interface IMidiTempoEvent : IMidiMetaEvent, IMidiEvent
    {
        int MicrosecondPerBeat { get; set; }
    }
}
