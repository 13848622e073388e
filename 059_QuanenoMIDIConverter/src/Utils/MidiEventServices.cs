/*
 * Maps a chip family and an event kind to lookup values and to converter objects. The value
 * getters do a two-level lookup, chip family then MidiEventConvertType, in one of four tables and
 * return 0 whenever either key is missing. The create methods pick a per-chip function collection,
 * dispatch on the MIDI event's CommandCode to that entry's Create, fall back to the collection's
 * CreateNullEventDataConvert for an unregistered command, and return null for an unknown chip
 * family. Every table and collection comes from a private property that constructs a new instance
 * on each read, so nothing is cached or shared between calls. The three Print helpers pass
 * straight through to the writer.
 */
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.Core;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using MidiEventCollection = Quaneno.MIDIConverter.Collection.MidiEventCollection;

namespace Quaneno.MIDIConverter.Utils
{
    internal static class MidiEventServices
    {
        /// <summary>
        /// Reading this property, like each of the eight below it, builds a fresh collection, so a
        /// method that names it three times constructs three instances.
        /// </summary>
        private static MidiEventCollection _midiEvents
        {
            get
            {
                return new MidiEventCollection();
            }
        }

        private static ToneEventCollection _toneEvents
        {
            get
            {
                return new ToneEventCollection();
            }
        }
        private static IxbeZoV2MidiEventCollection _ixbeZoV2MidiEventCollection
        {
            get
            {
                return new IxbeZoV2MidiEventCollection();
            }
        }

        private static NY7V2MidiEventCollection _ny7V2MidiEventCollection
        {
            get
            {
                return new NY7V2MidiEventCollection();
            }
        }

        private static MidiEventConvertFunctionCollection _midiEventConvertFunction
        {
            get
            {
                return new MidiEventConvertFunctionCollection();
            }
        }
        private static ReducedMidiEventConvertFunctionCollection _reducedMidiEventConvertFunctionCollection
        {
            get
            {
                return new ReducedMidiEventConvertFunctionCollection();
            }
        }

        private static ToneEventConvertFunctionCollection _toneEventConvertFunction
        {
            get
            {
                return new ToneEventConvertFunctionCollection();
            }
        }

        private static IxbeZoV2MidiEventConvertFunctionCollection _ixbeZoV2MidiEventConvertFunctionCollection
        {
            get
            {
                return new IxbeZoV2MidiEventConvertFunctionCollection();
            }
        }

        private static NY7V2MidiEventConvertFunctionCollection _ny7V2MidiEventConvertFunctionCollection
        {
            get
            {
                return new NY7V2MidiEventConvertFunctionCollection();
            }
        }

        internal static int GetMidiEventValue(this MidiEventConvertType midiEvent, ChipFamily chipFamily)
        {
            // Both keys are checked before indexing, so an unknown chip family or an event type
            // not defined for it gives 0 instead of a KeyNotFoundException; a caller sees the same
            // 0 as for a stored 0.
            if (!_midiEvents.ContainsKey(chipFamily) || !_midiEvents[chipFamily].ContainsKey(midiEvent))
                return 0;
            return _midiEvents[chipFamily][midiEvent];
        }

        /// <summary>
        /// Same two-level lookup as GetMidiEventValue, against the IxbeZoV2 table.
        /// </summary>
        internal static int GetIxbeZoV2GetMidiEventValue(this MidiEventConvertType midiEvent, ChipFamily chipFamily)
        {
            if (!_ixbeZoV2MidiEventCollection.ContainsKey(chipFamily) || !_ixbeZoV2MidiEventCollection[chipFamily].ContainsKey(midiEvent))
                return 0;
            return _ixbeZoV2MidiEventCollection[chipFamily][midiEvent];
        }

        /// <summary>
        /// Same lookup, against the NY7V2 table.
        /// </summary>
        internal static int GetNY7V2GetMidiEventValue(this MidiEventConvertType midiEvent, ChipFamily chipFamily)
        {
            if (!_ny7V2MidiEventCollection.ContainsKey(chipFamily) || !_ny7V2MidiEventCollection[chipFamily].ContainsKey(midiEvent))
                return 0;
            return _ny7V2MidiEventCollection[chipFamily][midiEvent];
        }

        /// <summary>
        /// Same lookup, against the tone table, with 0 on a miss.
        /// </summary>
        internal static int GetToneEventValue(this MidiEventConvertType midiEvent, ChipFamily chipFamily)
        {
            if (!_toneEvents.ContainsKey(chipFamily) || !_toneEvents[chipFamily].ContainsKey(midiEvent))
                return 0;
            return _toneEvents[chipFamily][midiEvent];
        }


        /// <summary>
        /// The constraints tie the conversion data to the same config type V whose ChipFamily
        /// selects the collection, so conversion and config belong to one configuration kind.
        /// </summary>
        internal static IMidiEventConvertFunction MidiEventCreate<T, V>(T conversion, MidiEvent midiEvent, V config) where T : AbstractConvertMidiEventData<V> where V : AbstractQMidiConfig
        {
            // An unknown chip family returns null before midiEvent is read, so a null midiEvent
            // only fails once the family is found.
            if (!_midiEventConvertFunction.ContainsKey(config.ChipFamily))
                return null;
            if (_midiEventConvertFunction[config.ChipFamily].ContainsKey(midiEvent.CommandCode))
                return _midiEventConvertFunction[config.ChipFamily][midiEvent.CommandCode].Create(conversion, midiEvent, config);
            // A command code with no registered function still yields a converter, built by
            // CreateNullEventDataConvert.
            return _midiEventConvertFunction[config.ChipFamily].CreateNullEventDataConvert(conversion, midiEvent, config);
        }

        /// <summary>
        /// Same three outcomes as MidiEventCreate over the reduced function collection, with the
        /// family check written outermost.
        /// </summary>
        internal static IMidiEventConvertFunction ReducedMidiEventCreate<T, V>(T conversion, MidiEvent midiEvent, V config) where T : AbstractConvertMidiEventData<V> where V : AbstractQMidiConfig
        {
            if (_reducedMidiEventConvertFunctionCollection.ContainsKey(config.ChipFamily))
            {
                if (!_reducedMidiEventConvertFunctionCollection[config.ChipFamily].ContainsKey(midiEvent.CommandCode))
                    return _reducedMidiEventConvertFunctionCollection[config.ChipFamily].CreateNullEventDataConvert(conversion, midiEvent, config);
                else
                    return _reducedMidiEventConvertFunctionCollection[config.ChipFamily][midiEvent.CommandCode].Create(conversion, midiEvent, config);
            }
            return null;
        }

        /// <summary>
        /// Tone counterpart: T must derive from AbstractConvertToneEventData&lt;V&gt; and V from
        /// AbstractToneConfig, and the tone function collection is searched by config.ChipFamily
        /// and then midiEvent.CommandCode as above.
        /// </summary>
        internal static IMidiEventConvertFunction ToneCreate<T, V>(T conversion, MidiEvent midiEvent, V config) where T : AbstractConvertToneEventData<V> where V : AbstractToneConfig
        {
            if (_toneEventConvertFunction.ContainsKey(config.ChipFamily))
            {
                if (!_toneEventConvertFunction[config.ChipFamily].ContainsKey(midiEvent.CommandCode))
                    return _toneEventConvertFunction[config.ChipFamily].CreateNullEventDataConvert(conversion, midiEvent, config);
                else
                    return _toneEventConvertFunction[config.ChipFamily][midiEvent.CommandCode].Create(conversion, midiEvent, config);
            }
            return null;
        }

        /// <summary>
        /// IxbeZoV2 variant; null only for an unknown chip family.
        /// </summary>
        internal static IMidiEventConvertFunction IxbeZoV2MidiEventCreate<T, V>(T conversion, MidiEvent midiEvent, V config) where T : AbstractConvertMidiEventData<V> where V : AbstractQMidiConfig
        {
            // The collection is rebuilt at each of up to three references here: once for each
            // check and once for the call that creates the converter.
            if (_ixbeZoV2MidiEventConvertFunctionCollection.ContainsKey(config.ChipFamily))
            {
                if (!_ixbeZoV2MidiEventConvertFunctionCollection[config.ChipFamily].ContainsKey(midiEvent.CommandCode))
                    return _ixbeZoV2MidiEventConvertFunctionCollection[config.ChipFamily].CreateNullEventDataConvert(conversion, midiEvent, config);
                else
                    return _ixbeZoV2MidiEventConvertFunctionCollection[config.ChipFamily][midiEvent.CommandCode].Create(conversion, midiEvent, config);
            }
            return null;
        }

        /// <summary>
        /// NY7V2 counterpart with the same outcomes: registered converter, null-event converter, or
        /// null for an unknown family.
        /// </summary>
        internal static IMidiEventConvertFunction NY7V2MidiEventCreate<T, V>(T conversion, MidiEvent midiEvent, V config) where T : AbstractConvertMidiEventData<V> where V : AbstractQMidiConfig
        {
            if (_ny7V2MidiEventConvertFunctionCollection.ContainsKey(config.ChipFamily))
            {
                if (!_ny7V2MidiEventConvertFunctionCollection[config.ChipFamily].ContainsKey(midiEvent.CommandCode))
                    return _ny7V2MidiEventConvertFunctionCollection[config.ChipFamily].CreateNullEventDataConvert(conversion, midiEvent, config);
                else
                    return _ny7V2MidiEventConvertFunctionCollection[config.ChipFamily][midiEvent.CommandCode].Create(conversion, midiEvent, config);
            }
            return null;
        }

        internal static void PrintCode(this IPrintData writer, params ushort[] codes)
        {
            // Hands the codes array to writer.PrintCode unchanged.
            writer.PrintCode(codes);
        }

        internal static void PrintSeparator(this IPrintData writer)
        {
            writer.PrintSeparator();
        }

        internal static void PrintComment(this IPrintData writer, string comments)
        {
            // Passes true as the second argument of writer.PrintComment on every call.
            writer.PrintComment(comments, true);
        }
    }
}
