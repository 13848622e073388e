/*
 * Gives the TELTENIX converter a tone event conversion step that does no work and only reports
 * success.
 */
using Quaneno.MIDIConverter.Core;

namespace Quaneno.MIDIConverter.TELTENIX
{
    internal class NullEventDataConvert : TELTENIXMidiEventConvertFunctionBase
    {
        internal NullEventDataConvert(TELTENIXConvertToneEventData convertMidiEventData, TELTENIXToneConfig config)
            :base(convertMidiEventData,config)
        { }

        public override MidiConvertResultCode Execute()
        {
            // Neither the tone event data nor the config is touched, so this step always succeeds.
            return MidiConvertResultCode.Success;
        }
    }
}
