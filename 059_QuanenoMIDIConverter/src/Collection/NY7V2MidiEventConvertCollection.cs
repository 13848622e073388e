/*
 * Turns NAudio MIDI events into NY7V2 converter objects, chosen by command code. The constructor
 * registers one generator in the inherited collection for each of five command codes: NoteOn,
 * ControlChange, PatchChange, PitchWheelChange and MetaEvent. Each generator's generic Create
 * narrows the conversion data and config to the NY7V2 types and hands them to its own typed
 * Create. That method casts the event to the matching NAudio subtype and builds the NY7V2
 * converter. CreateNullEventDataConvert builds the NY7V2 null converter directly, without going
 * through the registered entries.
 */
using NAudio.Midi;
using System.Collections.ObjectModel;
namespace Quaneno.MIDIConverter.Collection {
    internal class NY7V2MidiEventConvertCollection : AbstractMidiEventConvertCollection {
        internal NY7V2MidiEventConvertCollection() {
            base[NAudio.Midi.MidiCommandCode.NoteOn] = new NoteOn_MidiEventConvertFunctionGenerator();
            base[NAudio.Midi.MidiCommandCode.ControlChange] = new ControlChange_MidiEventConvertFunctionGenerator();
            base[NAudio.Midi.MidiCommandCode.PatchChange] = new PatchChange_MidiEventConvertFunctionGenerator();
            base[NAudio.Midi.MidiCommandCode.PitchWheelChange] = new PitchWheelChange_MidiEventConvertFunctionGenerator();
            base[NAudio.Midi.MidiCommandCode.MetaEvent] = new MetaEvent_MidiEventConvertFunctionGenerator();
        }
        /// <summary>
        /// Makes a fresh null generator on each call and forwards all three arguments. That
        /// generator's typed Create ignores the event, so the result is an NY7V2
        /// NullEventDataConvert whatever the event is.
        /// </summary>
        internal override Quaneno.MIDIConverter.Core.IMidiEventConvertFunction CreateNullEventDataConvert<T, V>(V conversion, NAudio.Midi.MidiEvent midiEvent, T config) { return new NullEvent_MidiEventConvertFunctionGenerator().Create<T, V>(conversion, midiEvent, config); }
        /// <summary>
        /// Shared base that bridges the generic interface method to one typed Create, which each
        /// NY7V2 generator overrides.
        /// </summary>
        private abstract class AbstractMidiEventConvertFunctionGenerator : Quaneno.MIDIConverter.Core.IMidiEventConvertFunctionGenerator {
            internal abstract Quaneno.MIDIConverter.Core.IMidiEventConvertFunction Create(Quaneno.MIDIConverter.Core.NY7V2ConvertMidiEventData conversion, NAudio.Midi.MidiEvent midiEvent, Quaneno.MIDIConverter.Core.NY7QMidiConfig config);
            public Quaneno.MIDIConverter.Core.IMidiEventConvertFunction Create<T, V>(V conversion, NAudio.Midi.MidiEvent midiEvent, T config) where T : Quaneno.MIDIConverter.Core.AbstractQMidiConfig where V : Quaneno.MIDIConverter.Core.AbstractConvertMidiEventData<T> {
                // The 'as' casts give null when the conversion data or the config is not of the
                // NY7V2 type, and that null is passed on to the typed Create unchanged.
                var connvertedConversion = conversion as Quaneno.MIDIConverter.Core.NY7V2ConvertMidiEventData;
                var connvertedConfig = config as Quaneno.MIDIConverter.Core.NY7QMidiConfig;
                var conmidiEvent = midiEvent;
                return Create(connvertedConversion, conmidiEvent, connvertedConfig);
            }
        }
        private class NoteOn_MidiEventConvertFunctionGenerator : AbstractMidiEventConvertFunctionGenerator {
            internal override Quaneno.MIDIConverter.Core.IMidiEventConvertFunction Create(Quaneno.MIDIConverter.Core.NY7V2ConvertMidiEventData conversion, NAudio.Midi.MidiEvent midiEvent, Quaneno.MIDIConverter.Core.NY7QMidiConfig config) {
                // Gives null when the event is not an NAudio NoteOnEvent; in that case both type
                // tests below fail and the null converter is returned.
                var conv = midiEvent as NAudio.Midi.NoteOnEvent;
                // NoteOnEventInfo is tested first, so an event that matches it never reaches the
                // NoteOffEventSet test.
                if (conv is Quaneno.Audio.Midi.NoteOnEventInfo) {
                    return new Quaneno.MIDIConverter.NY7V2.NoteOnEventDataConvert(conversion, conv, config);
                }
                else {
                    if (conv is Quaneno.MIDIConverter.Core.NoteOffEventSet) {
                        var noteOffEventSet = conv as Quaneno.MIDIConverter.Core.NoteOffEventSet;
                        return new Quaneno.MIDIConverter.NY7V2.NoteOffEventDataConvert(conversion, noteOffEventSet, config);
                    }
                    else {
                        // Reached by events that match neither subtype, such as a plain NAudio
                        // NoteOnEvent; this converter receives no event at all.
                        return new Quaneno.MIDIConverter.NY7V2.NullEventDataConvert(conversion, config);
                    }
                }
            }
        }
        private class ControlChange_MidiEventConvertFunctionGenerator : AbstractMidiEventConvertFunctionGenerator {
            internal override Quaneno.MIDIConverter.Core.IMidiEventConvertFunction Create(Quaneno.MIDIConverter.Core.NY7V2ConvertMidiEventData conversion, NAudio.Midi.MidiEvent midiEvent, Quaneno.MIDIConverter.Core.NY7QMidiConfig config) {
                // As in the other single-type generators, an event of another subtype arrives at
                // the converter as null, and no switch to the null converter happens here.
                var conv = midiEvent as NAudio.Midi.ControlChangeEvent;
                return new Quaneno.MIDIConverter.NY7V2.ControlChangeEventDataConvert(conversion, conv, config);
            }
        }
        private class PatchChange_MidiEventConvertFunctionGenerator : AbstractMidiEventConvertFunctionGenerator {
            internal override Quaneno.MIDIConverter.Core.IMidiEventConvertFunction Create(Quaneno.MIDIConverter.Core.NY7V2ConvertMidiEventData conversion, NAudio.Midi.MidiEvent midiEvent, Quaneno.MIDIConverter.Core.NY7QMidiConfig config) {
                var conv = midiEvent as NAudio.Midi.PatchChangeEvent;
                return new Quaneno.MIDIConverter.NY7V2.PatchChangeEventDataConvert(conversion, conv, config);
            }
        }
        private class PitchWheelChange_MidiEventConvertFunctionGenerator : AbstractMidiEventConvertFunctionGenerator {
            internal override Quaneno.MIDIConverter.Core.IMidiEventConvertFunction Create(Quaneno.MIDIConverter.Core.NY7V2ConvertMidiEventData conversion, NAudio.Midi.MidiEvent midiEvent, Quaneno.MIDIConverter.Core.NY7QMidiConfig config) {
                var conv = midiEvent as NAudio.Midi.PitchWheelChangeEvent;
                return new Quaneno.MIDIConverter.NY7V2.PitchWheelChangeEventDataConvert(conversion, conv, config);
            }
        }
        private class MetaEvent_MidiEventConvertFunctionGenerator : AbstractMidiEventConvertFunctionGenerator {
            internal override Quaneno.MIDIConverter.Core.IMidiEventConvertFunction Create(Quaneno.MIDIConverter.Core.NY7V2ConvertMidiEventData conversion, NAudio.Midi.MidiEvent midiEvent, Quaneno.MIDIConverter.Core.NY7QMidiConfig config) {
                var conv = midiEvent as NAudio.Midi.MetaEvent;
                return new Quaneno.MIDIConverter.NY7V2.MetaEventDataConvert(conversion, conv, config);
            }
        }
        private class NullEvent_MidiEventConvertFunctionGenerator : AbstractMidiEventConvertFunctionGenerator {
            /// <summary>
            /// Ignores the event and builds the null converter from the conversion data and config
            /// alone.
            /// </summary>
            internal override Quaneno.MIDIConverter.Core.IMidiEventConvertFunction Create(Quaneno.MIDIConverter.Core.NY7V2ConvertMidiEventData conversion, NAudio.Midi.MidiEvent midiEvent, Quaneno.MIDIConverter.Core.NY7QMidiConfig config) { return new Quaneno.MIDIConverter.NY7V2.NullEventDataConvert(conversion, config); }
        }
    }
}
