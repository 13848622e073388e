/*
 * Converter-side marker that carries the marker's number, output channel, type, LED number and
 * text.
 */
namespace Quaneno.MIDIConverter.NY2
{
    internal interface IMidiConverterMarkerEvent : IMidiConverterEvent
    {
        int MarkerNumber { get; set; }

        // for output channel of smf
        uint MarkerChannel { get; set; }

        string MarkerType { get; set; }

        int MarkerLedNum { get; set; }

        string MarkerText { get; set; }
    }
}
