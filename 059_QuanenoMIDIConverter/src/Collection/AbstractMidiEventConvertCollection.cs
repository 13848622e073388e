/*
 * Base for a per-chip table mapping each MIDI command code to a converter generator; subclasses
 * must also supply CreateNullEventDataConvert, with the same generic constraints as the
 * generators' Create.
 */
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Core;
using System.Collections.Generic;

namespace Quaneno.MIDIConverter.Collection
{
    abstract class AbstractMidiEventConvertCollection : Dictionary<MidiCommandCode, IMidiEventConvertFunctionGenerator>
    {
        internal abstract IMidiEventConvertFunction CreateNullEventDataConvert<T, V>(V conversion, MidiEvent midiEvent, T config) where T : AbstractQMidiConfig where V : AbstractConvertMidiEventData<T>;
    }
}
