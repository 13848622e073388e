/*
 * Event interface that adds a tempo value to a converter event.
 */
namespace Quaneno.MIDIConverter.NY2
{
    interface IMidiConverterTempoEvent : IMidiConverterEvent
    {
        double Tempo { get; set; }
    }
}
