/*
 * Conversion step for IxbeZoTone events that does no work: Execute writes nothing, changes no
 * state and always returns Success, so the event is passed over.
 */
using Quaneno.MIDIConverter.Core;

namespace Quaneno.MIDIConverter.IxbeZoTone
{
    class NullEventDataConvert : IxbeZoToneEventConvertFunctionBase
    {
        internal NullEventDataConvert(IxbeZoToneConvertMidiEventData convertMidiEventData, IxbeZoQMidiConfig config) 
            : base( convertMidiEventData, config)
        {
        }

        public override MidiConvertResultCode Execute()
        {
            return MidiConvertResultCode.Success;
        }
    }
}
