/*
 * Gives the NY6 converter an event conversion step that does no work and only reports success.
 */
using Quaneno.MIDIConverter.Core;

namespace Quaneno.MIDIConverter.NY6
{
    internal class NullEventDataConvert : NY6MidiEventConvertFunctionBase
    {
        internal NullEventDataConvert(NY6ConvertMidiEventData convertMidiEventData, NY6QMidiConfig config) 
            :base(convertMidiEventData,config)
        { }

        public override MidiConvertResultCode Execute()
        {
            // Neither the event data nor the config is read or changed, so this step cannot fail.
            return MidiConvertResultCode.Success;
        }
    }
}
