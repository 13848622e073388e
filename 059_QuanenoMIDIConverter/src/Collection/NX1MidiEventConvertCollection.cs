/*
 * Builds the NX1 converter table, keyed by MIDI command code, with one generator each for note-on,
 * control change, patch change, pitch wheel and meta events. A call enters a generator's generic
 * Create, which narrows the conversion data and config to the NX1 types and passes them to the
 * typed overload. That overload casts the event to its NAudio subtype and builds the NX1 converter
 * with the same data and config. CreateNullEventDataConvert takes the same route to a converter
 * that is built without the event.
 */
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.NX1;
using Quaneno.Audio.Midi;
using NAudio.Midi;

namespace Quaneno.MIDIConverter.Collection
{
    class NX1MidiEventConvertCollection : AbstractMidiEventConvertCollection
    {
        internal NX1MidiEventConvertCollection()
        {
            // An indexer assignment replaces any earlier value, so each code keeps one generator;
            // there is no separate NoteOff key.
            this[MidiCommandCode.NoteOn] = new NoteOn_MidiEventConvertFunctionGenerator();
            this[MidiCommandCode.ControlChange] = new ControlChange_MidiEventConvertFunctionGenerator();
            this[MidiCommandCode.PatchChange] = new PatchChange_MidiEventConvertFunctionGenerator();
            this[MidiCommandCode.PitchWheelChange] = new PitchWheelChange_MidiEventConvertFunctionGenerator();
            this[MidiCommandCode.MetaEvent] = new MetaEvent_MidiEventConvertFunctionGenerator();
        }

        /// <summary>
        /// Each call makes a new null generator and goes through its generic Create, so the NX1
        /// casts are applied first.
        /// </summary>
        internal override IMidiEventConvertFunction CreateNullEventDataConvert<T, V>(V conversion, MidiEvent midiEvent, T config)
        {
            return new NullEvent_MidiEventConvertFunctionGenerator().Create(conversion, midiEvent, config);
        }

        private abstract class AbstractMidiEventConvertFunctionGenerator : IMidiEventConvertFunctionGenerator
        {
            internal abstract IMidiEventConvertFunction Create(NX1ConvertMidiEventData conversion, MidiEvent midiEvent, NX1QMidiConfig config);
            public IMidiEventConvertFunction Create<T, V>(V conversion, MidiEvent midiEvent, T config) where T : AbstractQMidiConfig where V : AbstractConvertMidiEventData<T>
            {
                // The as casts turn a config or data object that is not of the NX1 type into null
                // instead of throwing, and that null is passed to the typed Create.
                var _config = config as NX1QMidiConfig;
                var _conversion = conversion as NX1ConvertMidiEventData;
                return this.Create(_conversion, midiEvent, _config);
            }
        }

        private class NoteOn_MidiEventConvertFunctionGenerator :AbstractMidiEventConvertFunctionGenerator
        {
            internal override IMidiEventConvertFunction Create(NX1ConvertMidiEventData conversion, MidiEvent midiEvent, NX1QMidiConfig config)
            {
                // NX1 passes every NoteOn to one converter, with no separate note-off path as
                // IxbeZo has.
                var noteOnEvent = midiEvent as NoteOnEvent;
                // There is no type test here, so an event that is not a NoteOnEvent reaches the
                // converter as null.
                return new NoteOnEventDataConvert(conversion, noteOnEvent, config);
            }
        }

        private class ControlChange_MidiEventConvertFunctionGenerator : AbstractMidiEventConvertFunctionGenerator
        {
            internal override IMidiEventConvertFunction Create(NX1ConvertMidiEventData conversion, MidiEvent midiEvent, NX1QMidiConfig config)
            {
                // An event of another type becomes null and is passed on without a check.
                var controlChangeEvent = midiEvent as ControlChangeEvent;
                return new ControlChangeEventDataConvert(conversion, controlChangeEvent, config);
            }
        }

        private class PatchChange_MidiEventConvertFunctionGenerator : AbstractMidiEventConvertFunctionGenerator
        {
            internal override IMidiEventConvertFunction Create(NX1ConvertMidiEventData conversion, MidiEvent midiEvent, NX1QMidiConfig config)
            {
                // Unlike the IxbeZo version, Channel is not read, so a null event here does not
                // throw in this method.
                var patchChangeEvent = midiEvent as PatchChangeEvent;
                return new PatchChangeEventDataConvert(conversion, patchChangeEvent, config);
            }
        }

        private class PitchWheelChange_MidiEventConvertFunctionGenerator : AbstractMidiEventConvertFunctionGenerator
        {
            internal override IMidiEventConvertFunction Create(NX1ConvertMidiEventData conversion, MidiEvent midiEvent, NX1QMidiConfig config)
            {
                // The same pattern holds here: the cast yields null for an event of another type.
                var pitchWheelChangeEvent = midiEvent as PitchWheelChangeEvent;
                return new PitchWheelChangeEventDataConvert(conversion, pitchWheelChangeEvent, config);
            }
        }

        private class MetaEvent_MidiEventConvertFunctionGenerator : AbstractMidiEventConvertFunctionGenerator
        {
            internal override IMidiEventConvertFunction Create(NX1ConvertMidiEventData conversion, MidiEvent midiEvent, NX1QMidiConfig config)
            {
                var metaEvent = midiEvent as MetaEvent;
                return new MetaEventDataConvert(conversion, metaEvent, config);
            }
        }

        private class NullEvent_MidiEventConvertFunctionGenerator : AbstractMidiEventConvertFunctionGenerator
        {
            internal override IMidiEventConvertFunction Create(NX1ConvertMidiEventData conversion, MidiEvent midiEvent, NX1QMidiConfig config)
            {
                // midiEvent goes unused; the converter gets only the NX1 data and config.
                return new NullEventDataConvert(conversion, config);
            }
        }

    }
}
