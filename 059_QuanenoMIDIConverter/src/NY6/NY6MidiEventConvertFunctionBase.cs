/*
 * Fixes the chip family to NY6 for the NY6 event converters, which share the NY6 configuration and
 * conversion data types through the generic base class.
 */
using Quaneno.Core;
using Quaneno.MIDIConverter.Core;

namespace Quaneno.MIDIConverter.NY6
{
    internal abstract class NY6MidiEventConvertFunctionBase : AbstractMidiEventConvertFunctionBase<NY6QMidiConfig, NY6ConvertMidiEventData>
    {
        protected override ChipFamily ChipFamily { get; } = ChipFamily.NY6;

        protected NY6MidiEventConvertFunctionBase(NY6ConvertMidiEventData convertMidiEventData, NY6QMidiConfig config) : base(convertMidiEventData, config)
        {
        }
    }
}
