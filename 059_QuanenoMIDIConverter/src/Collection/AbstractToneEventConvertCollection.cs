/*
 * Maps NAudio MIDI command codes to tone event converter generators through an inherited
 * Dictionary that subclasses fill in their constructors, and requires each subclass to supply a
 * factory for a null-event converter.
 */
using System.Collections.Generic;
using Quaneno.Audio.Midi;
using NAudio.Midi;
namespace Quaneno.MIDIConverter.Collection {
    internal abstract class AbstractToneEventConvertCollection : System.Collections.Generic.Dictionary<NAudio.Midi.MidiCommandCode,Quaneno.MIDIConverter.Core.IToneEventConvertFunctionGenerator> {
        internal abstract Quaneno.MIDIConverter.Core.IMidiEventConvertFunction CreateNullEventDataConvert<T, V>(T conversion, NAudio.Midi.MidiEvent midiEvent, V config) where T : Quaneno.MIDIConverter.Core.AbstractConvertToneEventData<V> where V : Quaneno.MIDIConverter.Core.AbstractToneConfig;
    }
}
