/*
 * Converter-side tempo change; Tempo is a double, unlike the integer MicrosecondPerBeat.
 */
namespace Quaneno.MIDIConverter.NY2
{
    internal interface IMidiConverterTempoEvent : IMidiConverterEvent
    {
        double Tempo { get; set; }
    }
}
