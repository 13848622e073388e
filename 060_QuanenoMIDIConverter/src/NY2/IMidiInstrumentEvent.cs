/*
 * Program change event; Value is the single data byte that MidiFile reads after the status.
 */
namespace Quaneno.MIDIConverter.NY2
{
    interface IMidiInstrumentEvent : IMidiChannelEvent, IMidiEvent
    {
        int Value { get; set; }
    }
}
