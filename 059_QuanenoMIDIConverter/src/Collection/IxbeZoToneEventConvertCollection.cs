/*
 * Builds the tone-only IxbeZo converter table, keyed by MIDI command code, with four generators.
 * Each generator is entered through the generic Create, which narrows the conversion data to
 * IxbeZoToneConvertMidiEventData and the config to IxbeZoQMidiConfig before it calls the typed
 * overload. That overload casts the event to its NAudio subtype and builds the converter with the
 * same data and config. CreateNullEventDataConvert uses the same path to make a converter that
 * takes no event.
 */
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.IxbeZoTone;

namespace Quaneno.MIDIConverter.Collection
{
    /// <summary>
    /// Tone-only IxbeZo converters; there is no PitchWheelChange entry, so pitch bends find no
    /// generator here.
    /// </summary>
    class IxbeZoToneEventConvertCollection : AbstractMidiEventConvertCollection
    {
        internal IxbeZoToneEventConvertCollection()
        {
            // Each indexer assignment replaces any earlier value for that code; NoteOff has no
            // key, because the NoteOn generator handles it.
            this[MidiCommandCode.NoteOn] = new NoteOn_MidiEventConvertFunctionGenerator();
            this[MidiCommandCode.ControlChange] = new ControlChange_MidiEventConvertFunctionGenerator();
            this[MidiCommandCode.PatchChange] = new PatchChange_MidiEventConvertFunctionGenerator();
            this[MidiCommandCode.MetaEvent] = new MetaEvent_MidiEventConvertFunctionGenerator();
        }

        /// <summary>
        /// A fresh null generator is made per call and reached through the generic bridge, so the
        /// tone-data and config casts still apply.
        /// </summary>
        internal override IMidiEventConvertFunction CreateNullEventDataConvert<T, V>(V conversion, MidiEvent midiEvent, T config)
        {
            return new NullEvent_MidiEventConvertFunctionGenerator().Create(conversion, midiEvent, config);
        }

        /// <summary>
        /// Bridges the generic call; it takes IxbeZoToneConvertMidiEventData but uses the IxbeZo
        /// config type.
        /// </summary>
        private abstract class AbstractMidiEventConvertFunctionGenerator : IMidiEventConvertFunctionGenerator
        {
            internal abstract IMidiEventConvertFunction Create(IxbeZoToneConvertMidiEventData conversion, MidiEvent midiEvent, IxbeZoQMidiConfig config);
            public IMidiEventConvertFunction Create<T, V>(V conversion, MidiEvent midiEvent, T config) where T : AbstractQMidiConfig where V : AbstractConvertMidiEventData<T>
            {
                // Tone conversion data is paired with the shared IxbeZo config type, so this cast
                // matches the one in the full IxbeZo table; a config of any other type becomes
                // null.
                var _config = config as IxbeZoQMidiConfig;
                // Passing IxbeZoConvertMidiEventData here yields null unless the types are
                // related, so the two IxbeZo collections must not be mixed.
                var _conversion = conversion as IxbeZoToneConvertMidiEventData;
                return this.Create(_conversion, midiEvent, _config);
            }
        }

        private class NoteOn_MidiEventConvertFunctionGenerator :AbstractMidiEventConvertFunctionGenerator
        {
            internal override IMidiEventConvertFunction Create(IxbeZoToneConvertMidiEventData conversion, MidiEvent midiEvent, IxbeZoQMidiConfig config)
            {
                // An event that is not a NoteOnEvent becomes null here, fails both tests and falls
                // to the null converter.
                var noteOnEvent = midiEvent as NoteOnEvent;
                // Same split as the full IxbeZo collection: note-on info and note-off sets get
                // separate converters.
                if (noteOnEvent is NoteOnEventInfo)
                {
                    return new NoteOnEventDataConvert(conversion, noteOnEvent, config);
                }
                else if (noteOnEvent is NoteOffEventSet)
                {
                    // This is not null, because the is test above succeeded.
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
            internal override IMidiEventConvertFunction Create(IxbeZoToneConvertMidiEventData conversion, MidiEvent midiEvent, IxbeZoQMidiConfig config)
            {
                // An event of another type becomes null and is still handed to the converter.
                var controlChangeEvent = midiEvent as ControlChangeEvent;
                return new ControlChangeEventDataConvert(conversion, controlChangeEvent, config);
            }
        }

        private class PatchChange_MidiEventConvertFunctionGenerator : AbstractMidiEventConvertFunctionGenerator
        {
            internal override IMidiEventConvertFunction Create(IxbeZoToneConvertMidiEventData conversion, MidiEvent midiEvent, IxbeZoQMidiConfig config)
            {
                // Channel is never read here, so a null from this cast does not throw in this
                // method.
                var patchChangeEvent = midiEvent as PatchChangeEvent;
                // The patch converter here takes no channel argument, unlike the full IxbeZo
                // version.
                return new PatchChangeEventDataConvert(conversion, patchChangeEvent, config);
            }
        }

        private class MetaEvent_MidiEventConvertFunctionGenerator : AbstractMidiEventConvertFunctionGenerator
        {
            internal override IMidiEventConvertFunction Create(IxbeZoToneConvertMidiEventData conversion, MidiEvent midiEvent, IxbeZoQMidiConfig config)
            {
                // As in the other generators, an event that is not a MetaEvent reaches the
                // converter as null.
                var metaEvent = midiEvent as MetaEvent;
                return new MetaEventDataConvert(conversion, metaEvent, config);
            }
        }

        private class NullEvent_MidiEventConvertFunctionGenerator : AbstractMidiEventConvertFunctionGenerator
        {
            internal override IMidiEventConvertFunction Create(IxbeZoToneConvertMidiEventData conversion, MidiEvent midiEvent, IxbeZoQMidiConfig config)
            {
                // midiEvent is ignored; only the tone data and config reach the converter.
                return new NullEventDataConvert(conversion, config);
            }
        }

    }
}
