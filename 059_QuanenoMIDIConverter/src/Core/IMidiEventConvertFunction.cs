/*
 * A generator builds one convert function for each MIDI event from conversion data and a config;
 * running that function reports a result code.
 */
namespace Quaneno.MIDIConverter.Core
{
    internal interface IMidiEventConvertFunction
    {
        MidiConvertResultCode Execute();
    }

    internal interface IMidiEventConvertFunctionGenerator
    {
        IMidiEventConvertFunction Create<T, V>(V conversion, NAudio.Midi.MidiEvent midiEvent, T config) where T : AbstractQMidiConfig where V : AbstractConvertMidiEventData<T>;
    }
}
