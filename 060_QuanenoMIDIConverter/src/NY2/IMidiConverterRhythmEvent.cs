/*
 * Converter note event that also carries a sample rate as a double.
 */
namespace Quaneno.MIDIConverter.NY2
{
    interface IMidiConverterRhythmEvent : IMidiConverterNoteEvent, IMidiConverterEvent
    {
        double SampleRate { get; set; }
    }
}
