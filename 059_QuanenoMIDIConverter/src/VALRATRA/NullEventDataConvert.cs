/*
 * A MIDI event conversion step that does no work; the constructor only passes event data and
 * config to the base class.
 */
using Quaneno.MIDIConverter.Core;

namespace Quaneno.MIDIConverter.VALRATRA
{
    internal class NullEventDataConvert : NY7MidiEventConvertFunctionBase
    {
        internal NullEventDataConvert(NY7ConvertMidiEventData convertMidiEventData, NY7QMidiConfig config):base(convertMidiEventData, config)
        {

        }

        public override MidiConvertResultCode Execute()
        {
            // Reports success without reading the event data or config.
            return MidiConvertResultCode.Success;
        }
    }
}
