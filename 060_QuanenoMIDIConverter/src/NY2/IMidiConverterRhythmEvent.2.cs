/*
 * Note-event interface that adds a sample rate to percussion notes.
 */
namespace Quaneno.MIDIConverter.NY2
{
    interface IMidiConverterRhythmEvent : IMidiConverterNoteEvent
    {
        double SampleRate { get; set; }
    }
}
