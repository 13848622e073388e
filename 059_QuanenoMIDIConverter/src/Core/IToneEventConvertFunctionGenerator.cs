/*
 * Works like the MIDI event generator, but its conversion data and config are limited to tone
 * config types.
 */
using Quaneno.Audio.Midi;
using NAudio.Midi;

namespace Quaneno.MIDIConverter.Core
{
    interface IToneEventConvertFunctionGenerator
    {
        IMidiEventConvertFunction Create<T, V>(V conversion, MidiEvent midiEvent, T config) where T : AbstractToneConfig where V : AbstractConvertToneEventData<T>;
    }
}
