using System;
using System.Collections.Generic;
using System.Linq;
using NAudio.Midi;
using Quaneno.Audio.Midi;

namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// Shifts the notes of chosen tracks by a number of semitones. The events are edited in place.
    /// </summary>
    internal class KeyAdjustment : IMidiModify
    {
        /// <summary>
        /// Track number and the semitones its notes move, negative for down.
        /// </summary>
        private readonly Dictionary<int, int> _keyByTrack;

        internal KeyAdjustment(Dictionary<int, int> keyByTrack)
        {
            _keyByTrack = keyByTrack;
        }

        /// <summary>
        /// Leaves the notes of the percussion channel as they are, since there the note number
        /// picks the drum.
        /// </summary>
        internal bool ExcludePercussion { get; set; }

        MidiEventCollection IMidiModify.Modify(MidiEventCollection inputEvents)
        {
            var outputEvents = new MidiEventCollection(inputEvents.MidiFileType == 0 ? 0 : 1, inputEvents.DeltaTicksPerQuarterNote);
            foreach (IList<MidiEvent> list in inputEvents)
            {
                outputEvents.AddTrack(list);
            }

            foreach (var pair in _keyByTrack)
            {
                // Tracks past the last one are skipped.
                if (pair.Key > outputEvents.Tracks - 1)
                {
                    continue;
                }

                var trackEvents = outputEvents.GetTrackEvents(pair.Key);
                // A note-off that belongs to a note-on moves with it when the note-on moves.
                var pairedOffEvents = new HashSet<MidiEvent>(trackEvents.OfType<NoteOnEvent>().Where(noteOn => noteOn.OffEvent != null).Select(noteOn => (MidiEvent)noteOn.OffEvent));
                foreach (var noteEvent in trackEvents.OfType<NoteEvent>())
                {
                    if (pairedOffEvents.Contains(noteEvent) || (ExcludePercussion && MidiEventHelper.IsPercussionChannel(noteEvent.Channel)))
                    {
                        continue;
                    }

                    // The note stays within the MIDI range 0-127.
                    noteEvent.NoteNumber = Math.Max(0, Math.Min(127, noteEvent.NoteNumber + pair.Value));
                }
            }

            return outputEvents;
        }
    }
}
