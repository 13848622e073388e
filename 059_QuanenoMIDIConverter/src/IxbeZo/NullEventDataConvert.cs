/*
 * Converts a MIDI event by doing nothing: the constructor only forwards its arguments to the base
 * class, and Execute reports success.
 */
using Quaneno.MIDIConverter.Core;

namespace Quaneno.MIDIConverter.IxbeZo
{
    class NullEventDataConvert : IxbeZoMidiEventConvertFunctionBase
    {
        internal NullEventDataConvert(IxbeZoConvertMidiEventData convertMidiEventData ,IxbeZoQMidiConfig config) : base(convertMidiEventData, config)
        {

        }

        public override MidiConvertResultCode Execute()
        {
            // Success comes back without reading the event data or config.
            return MidiConvertResultCode.Success;
        }
    }
}
