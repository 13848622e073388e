/*
 * An NX1 MIDI event converter that does no conversion work and reports success.
 */
namespace Quaneno.MIDIConverter.NX1
{
    using Quaneno.MIDIConverter.Core;
    internal class NullEventDataConvert : NX1MidiEventConvertFunctionBase
    {
        public NullEventDataConvert(NX1ConvertMidiEventData convertMidiEventData, NX1QMidiConfig config) : base(convertMidiEventData, config)
        {
        }

        /// <summary>
        /// Touches neither the event data nor the config handed to the base constructor, and
        /// returns Success on every call.
        /// </summary>
        public override MidiConvertResultCode Execute()
        {
            return MidiConvertResultCode.Success;
        }
    }
}
