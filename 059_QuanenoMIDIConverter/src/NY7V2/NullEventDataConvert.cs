/*
 * Handles an NY7V2 MIDI event as a no-op: Execute returns Success without using the event data or
 * config.
 */
using Quaneno.MIDIConverter.Core;

namespace Quaneno.MIDIConverter.NY7V2
{
    internal class NullEventDataConvert : NY7V2MidiEventConvertFunctionBase
    {
        /// <summary>
        /// Both arguments go straight to the base class, and this class keeps no fields of its own.
        /// </summary>
        internal NullEventDataConvert(NY7V2ConvertMidiEventData convertMidiEventData, NY7QMidiConfig config)
            : base(convertMidiEventData, config) { }

        public override MidiConvertResultCode Execute()
        {
            return MidiConvertResultCode.Success;
        }
    }
}
