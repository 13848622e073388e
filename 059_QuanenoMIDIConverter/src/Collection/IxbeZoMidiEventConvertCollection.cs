/*
 * Builds the IxbeZo converter table, which maps each handled MIDI command code to a generator that
 * turns one event into an IMidiEventConvertFunction. Every generator is entered through the
 * generic Create of the shared bridge class. That method narrows the config and conversion data to
 * the IxbeZo types and calls the typed overload. The typed overload casts the event to its NAudio
 * subtype and builds the matching converter, passing on the same conversion data and config.
 * CreateNullEventDataConvert takes the same bridge to build a converter from the data and config
 * alone.
 */
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.IxbeZo;

namespace Quaneno.MIDIConverter.Collection
{
    /// <summary>
    /// IxbeZo converters, one generator per handled MIDI command; note-on and note-off are split
    /// inside the NoteOn generator.
    /// </summary>
    class IxbeZoMidiEventConvertCollection : AbstractMidiEventConvertCollection
    {
        internal IxbeZoMidiEventConvertCollection()
        {
            // Setting an entry through the indexer replaces any earlier value, so each code maps
            // to one generator; NoteOff has no key of its own here.
            this[MidiCommandCode.NoteOn] = new NoteOn_MidiEventConvertFunctionGenerator();
            this[MidiCommandCode.ControlChange] = new ControlChange_MidiEventConvertFunctionGenerator();
            this[MidiCommandCode.PatchChange] = new PatchChange_MidiEventConvertFunctionGenerator();
            this[MidiCommandCode.PitchWheelChange] = new PitchWheelChange_MidiEventConvertFunctionGenerator();
            this[MidiCommandCode.MetaEvent] = new MetaEvent_MidiEventConvertFunctionGenerator();
        }

        /// <summary>
        /// A new null generator is made on each call and reached through its generic Create, so the
        /// same down-casts happen before NullEventDataConvert is built.
        /// </summary>
        internal override IMidiEventConvertFunction CreateNullEventDataConvert<T, V>(V conversion, MidiEvent midiEvent, T config)
        {
            return new NullEvent_MidiEventConvertFunctionGenerator().Create(conversion, midiEvent, config);
        }

        /// <summary>
        /// Bridges the generic interface call to the IxbeZo-typed overload.
        /// </summary>
        private abstract class AbstractMidiEventConvertFunctionGenerator : IMidiEventConvertFunctionGenerator
        {
            internal abstract IMidiEventConvertFunction Create(IxbeZoConvertMidiEventData conversion, MidiEvent midiEvent, IxbeZoQMidiConfig config);
            public IMidiEventConvertFunction Create<T, V>(V conversion, MidiEvent midiEvent, T config) where T : AbstractQMidiConfig where V : AbstractConvertMidiEventData<T>
            {
                // The as casts give null rather than throwing when another chip's config or data
                // is passed, and that null goes on to the typed Create unchanged.
                var _config = config as IxbeZoQMidiConfig;
                var _conversion = conversion as IxbeZoConvertMidiEventData;
                return this.Create(_conversion, midiEvent, _config);
            }
        }

        private class NoteOn_MidiEventConvertFunctionGenerator :AbstractMidiEventConvertFunctionGenerator
        {
            internal override IMidiEventConvertFunction Create(IxbeZoConvertMidiEventData conversion, MidiEvent midiEvent, IxbeZoQMidiConfig config)
            {
                // Any event that is not a NoteOnEvent becomes null here; null fails both is tests
                // below and so ends in the null converter.
                var noteOnEvent = midiEvent as NoteOnEvent;
                // The tests check the runtime type, so an event that is a NoteOnEvent but neither
                // NoteOnEventInfo nor NoteOffEventSet also gets the null converter.
                if (noteOnEvent is NoteOnEventInfo)
                {
                    return new NoteOnEventDataConvert(conversion, noteOnEvent, config);
                }
                else if (noteOnEvent is NoteOffEventSet)
                {
                    // This cannot be null, since the is test above just passed.
                    var noteOffEvent = noteOnEvent as NoteOffEventSet;
                    return new NoteOffEventDataConvert(conversion, noteOffEvent, config);
                }
                else
                {
                    return new NullEventDataConvert(conversion,config);
                }
            }
        }

        private class ControlChange_MidiEventConvertFunctionGenerator : AbstractMidiEventConvertFunctionGenerator
        {
            internal override IMidiEventConvertFunction Create(IxbeZoConvertMidiEventData conversion, MidiEvent midiEvent, IxbeZoQMidiConfig config)
            {
                // For an event that is not a ControlChangeEvent this is null, and it is still
                // passed to the converter without a check.
                var controlChangeEvent = midiEvent as ControlChangeEvent;
                return new ControlChangeEventDataConvert(conversion, controlChangeEvent, config);
            }
        }

        private class PatchChange_MidiEventConvertFunctionGenerator : AbstractMidiEventConvertFunctionGenerator
        {
            internal override IMidiEventConvertFunction Create(IxbeZoConvertMidiEventData conversion, MidiEvent midiEvent, IxbeZoQMidiConfig config)
            {
                // If the event is not a PatchChangeEvent this is null, and reading Channel below
                // then throws NullReferenceException.
                var patchChangeEvent = midiEvent as PatchChangeEvent;
                // Unlike the NX1 and tone variants, the IxbeZo patch converter also takes the
                // channel.
                return new PatchChangeEventDataConvert(conversion, patchChangeEvent, config, patchChangeEvent.Channel);
            }
        }

        private class PitchWheelChange_MidiEventConvertFunctionGenerator : AbstractMidiEventConvertFunctionGenerator
        {
            internal override IMidiEventConvertFunction Create(IxbeZoConvertMidiEventData conversion, MidiEvent midiEvent, IxbeZoQMidiConfig config)
            {
                // As with the other generators, an event of another type reaches the converter as
                // null.
                var pitchWheelChangeEvent = midiEvent as PitchWheelChangeEvent;
                return new PitchWheelChangeEventDataConvert(conversion, pitchWheelChangeEvent, config);
            }
        }

        private class MetaEvent_MidiEventConvertFunctionGenerator : AbstractMidiEventConvertFunctionGenerator
        {
            internal override IMidiEventConvertFunction Create(IxbeZoConvertMidiEventData conversion, MidiEvent midiEvent, IxbeZoQMidiConfig config)
            {
                var metaEvent = midiEvent as MetaEvent;
                return new MetaEventDataConvert(conversion, metaEvent, config);
            }
        }

        private class NullEvent_MidiEventConvertFunctionGenerator : AbstractMidiEventConvertFunctionGenerator
        {
            internal override IMidiEventConvertFunction Create(IxbeZoConvertMidiEventData conversion, MidiEvent midiEvent, IxbeZoQMidiConfig config)
            {
                // midiEvent is not used; the converter receives only the conversion data and
                // config.
                return new NullEventDataConvert(conversion, config);
            }
        }

    }
}
