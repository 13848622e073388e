/*
 * Base class for NY7V2 conversion steps: it fixes ChipFamily to VALRATRA and passes the shared
 * conversion data and config to the generic base.
 */
using Quaneno.Core;
using Quaneno.MIDIConverter.Core;

namespace Quaneno.MIDIConverter.NY7V2
{
    internal abstract class NY7V2MidiEventConvertFunctionBase :
        AbstractMidiEventConvertFunctionBase<NY7QMidiConfig, NY7V2ConvertMidiEventData>
    {
        protected override ChipFamily ChipFamily { get; } = ChipFamily.VALRATRA;

        protected NY7V2MidiEventConvertFunctionBase(NY7V2ConvertMidiEventData convertMidiEventData, NY7QMidiConfig config) : base(convertMidiEventData, config)
        {
        }
    }
}
