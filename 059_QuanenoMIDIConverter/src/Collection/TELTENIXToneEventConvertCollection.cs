/*
 * Builds TELTENIX tone event converters from NAudio MIDI events, keyed by command code in the
 * inherited dictionary. Each generator's generic Create narrows the conversion data and config to
 * the TELTENIX types and calls its typed Create. That method casts the event and constructs the
 * TELTENIX converter. ToneEventConvertFunctionCollection registers an instance of this class under
 * ChipFamily.TELTENIX.
 */
using Quaneno.MIDIConverter.Core;
using Quaneno.Audio.Midi;
using NAudio.Midi;
namespace Quaneno.MIDIConverter.Collection {
    /// <summary>
    /// TELTENIX tone collection: only NoteOn and MetaEvent have generators; every other command code
    /// goes to the null converter.
    /// </summary>
    internal class TELTENIXToneEventConvertCollection : AbstractToneEventConvertCollection {
        internal TELTENIXToneEventConvertCollection() {
            base[MidiCommandCode.NoteOn] = new NoteOn_MidiEventConvertFunctionGenerator();
            base[MidiCommandCode.MetaEvent] = new MetaEvent_MidiEventConvertFunctionGenerator();
        }
        /// <summary>
        /// The generator's Create lists the config type first and the conversion type second, the
        /// reverse of this method's T and V. Create&lt;V, T&gt; is therefore the order that
        /// satisfies both sets of constraints. The null generator then ignores the event argument.
        /// </summary>
        internal override Quaneno.MIDIConverter.Core.IMidiEventConvertFunction CreateNullEventDataConvert<T, V>(T conversion, NAudio.Midi.MidiEvent midiEvent, V config) { return new NullEvent_MidiEventConvertFunctionGenerator().Create<V, T>(conversion, midiEvent, config); }
        private class NoteOn_MidiEventConvertFunctionGenerator : AbstractToneEventConvertFunctionGenerator {
            internal override Quaneno.MIDIConverter.Core.IMidiEventConvertFunction Create(Quaneno.MIDIConverter.Core.TELTENIXConvertToneEventData conversion, NAudio.Midi.MidiEvent midiEvent, Quaneno.MIDIConverter.Core.TELTENIXToneConfig config) {
                // The note must be an TELTENIXNoteOnEvent; any other note type arrives at the
                // converter as null.
                var conmidiEvent = midiEvent as Quaneno.MIDIConverter.Core.TELTENIXNoteOnEvent;
                return new Quaneno.MIDIConverter.TELTENIX.NoteOnEventDataConvert(conversion, conmidiEvent, config);
            }
        }
        private class MetaEvent_MidiEventConvertFunctionGenerator : AbstractToneEventConvertFunctionGenerator {
            internal override Quaneno.MIDIConverter.Core.IMidiEventConvertFunction Create(Quaneno.MIDIConverter.Core.TELTENIXConvertToneEventData conversion, NAudio.Midi.MidiEvent midiEvent, Quaneno.MIDIConverter.Core.TELTENIXToneConfig config) {
                var conmidiEvent = midiEvent as NAudio.Midi.MetaEvent;
                // An event that is not an NAudio MetaEvent is passed to the converter as null.
                return new Quaneno.MIDIConverter.TELTENIX.MetaEventDataConvert(conversion, conmidiEvent, config);
            }
        }
        /// <summary>
        /// Base for TELTENIX generators: narrows the generic arguments to the TELTENIX types and dispatches
        /// to the typed Create.
        /// </summary>
        private abstract class AbstractToneEventConvertFunctionGenerator : Quaneno.MIDIConverter.Core.IToneEventConvertFunctionGenerator {
            internal abstract Quaneno.MIDIConverter.Core.IMidiEventConvertFunction Create(Quaneno.MIDIConverter.Core.TELTENIXConvertToneEventData conversion, NAudio.Midi.MidiEvent midiEvent, Quaneno.MIDIConverter.Core.TELTENIXToneConfig config);
            /// <summary>
            /// Here T is the config and V the conversion data, as the constraints show.
            /// </summary>
            public Quaneno.MIDIConverter.Core.IMidiEventConvertFunction Create<T, V>(V conversion, NAudio.Midi.MidiEvent midiEvent, T config) where T : Quaneno.MIDIConverter.Core.AbstractToneConfig where V : Quaneno.MIDIConverter.Core.AbstractConvertToneEventData<T> {
                // Either 'as' cast yields null when the argument is of another
                // TELTENIX-incompatible type. That null flows through the typed Create into the
                // converter's constructor.
                var connvertedconversion = conversion as Quaneno.MIDIConverter.Core.TELTENIXConvertToneEventData;
                var connvertedconfig = config as Quaneno.MIDIConverter.Core.TELTENIXToneConfig;
                var conmidiEvent = midiEvent;
                return Create(connvertedconversion, conmidiEvent, connvertedconfig);
            }
        }
        private class NullEvent_MidiEventConvertFunctionGenerator : AbstractToneEventConvertFunctionGenerator {
            /// <summary>
            /// Builds the TELTENIX null converter from the conversion data and config only; the
            /// event is not used.
            /// </summary>
            internal override Quaneno.MIDIConverter.Core.IMidiEventConvertFunction Create(Quaneno.MIDIConverter.Core.TELTENIXConvertToneEventData conversion, NAudio.Midi.MidiEvent midiEvent, Quaneno.MIDIConverter.Core.TELTENIXToneConfig config) { return new Quaneno.MIDIConverter.TELTENIX.NullEventDataConvert(conversion, config); }
        }
    }
}
