/*
 * Reads a MIDI file for conversion. The constructor reads time signatures, then walks every track
 * once. It keeps the top notes of tracks 0 to 3 as paired note-on and note-off events, along with
 * recognised marker texts and tempo events. Notes that lie under a higher overlapping note on the
 * same track go to IgnoreNoteOnEvents instead. The kept events are then ordered by
 * TELTENIXMidiEventSorter.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Audio.Midi;
using NAudio.Midi;

namespace Quaneno.MIDIConverter.Core
{
    internal class TELTENIXMidiInfoProvider : AbstractQuanenoToneFile
    {
        private const int MaxTrack = 3;

        internal TELTENIXMidiInfoProvider(string midiFile)
            : this(new FileStream(midiFile, FileMode.Open, FileAccess.Read), midiFile)
        {
        }

        internal TELTENIXMidiInfoProvider(Stream stream, string fileName) : base(stream, fileName)
        {
            VisitTimeSignatrue();
            ParseMidiEvent();
        }

        internal List<MidiEvent> ConvertedMidiEvents { get; private set; } = new List<MidiEvent>();

        internal List<TELTENIXNoteOnEvent> IgnoreNoteOnEvents { get; } = new List<TELTENIXNoteOnEvent>();

        protected override MidiEventSorterBase CustomMidiEventComparison { get; } = new TELTENIXMidiEventSorter();

        internal int TrackCount
        {
            get
            {
                // This is one less than the file's track count, capped at MaxTrack; for example, 5
                // tracks give 3 and 2 tracks give 1.
                int count = Events.Tracks - 1;
                return count <= MaxTrack ? count : MaxTrack;
            }
        }

        private void ParseMidiEvent()
        {
            int trackCount = Events.Tracks;
            for (int track = 0; track < trackCount; track++)
            {
                foreach (MidiEvent midiEvent in Events.GetTrackEvents(track))
                {
                    switch (midiEvent.CommandCode)
                    {
                        case MidiCommandCode.NoteOn:
                            NoteOnProcess(midiEvent as NoteOnEvent, track);
                            break;
                        case MidiCommandCode.MetaEvent:
                            MetaEventProcess(midiEvent as MetaEvent);
                            break;
                    }
                }
            }
            // Each note-off is appended right after its note-on, so the list is in order only once
            // this sort runs after all tracks are read.
            ConvertedMidiEvents = CustomMidiEventComparison.SortEvents(ConvertedMidiEvents).ToList();
            if (TempoEvents.Count == 0)
            {
                // With no tempo event, one of 500000 µs per quarter note is added at time 0.
                TempoEvents.Add(new TempoEvent(500000, 0L));
            }
        }

        private void NoteOnProcess(NoteOnEvent noteOnEvent, int track)
        {
            // Notes on tracks above 3 are neither kept nor recorded as ignored.
            if (track > MaxTrack)
            {
                return;
            }
            if (NoteInvalid(noteOnEvent))
            {
                return;
            }
            if (OverlapNoteProcess(noteOnEvent, track))
            {
                ConvertedMidiEvents.Add(new TELTENIXNoteOnEvent(noteOnEvent, track, true));
                // The note-off is a NoteOnEvent that keeps the velocity, has length 0 and sits at
                // start plus NoteLength. For example, a note at tick 480 with length 240 gets its
                // off at tick 720.
                NoteOnEvent noteOffEvent = new NoteOnEvent(
                    noteOnEvent.AbsoluteTime + noteOnEvent.NoteLength,
                    noteOnEvent.Channel,
                    noteOnEvent.NoteNumber,
                    noteOnEvent.Velocity,
                    0);
                ConvertedMidiEvents.Add(new TELTENIXNoteOnEvent(noteOffEvent, track, false));
                return;
            }
            IgnoreNoteOnEvents.Add(new TELTENIXNoteOnEvent(noteOnEvent, track, true));
        }

        private void MetaEventProcess(MetaEvent metaEvent)
        {
            switch (metaEvent.MetaEventType)
            {
                case MetaEventType.Marker:
                    TextEvent textEvent = metaEvent as TextEvent;
                    if (textEvent != null)
                    {
                        MarkInfo markInfo;
                        // The matchers run in order and stop at the first match. Only whether the
                        // text is a recognised mark matters here; markInfo itself is not read.
                        if (MarkerServices.IsMatchEnvelopMark(textEvent.Text, out markInfo)
                            || MarkerServices.IsMatchInstrumentMark(textEvent.Text, out markInfo)
                            || MarkerServices.IsMatchMark(textEvent.Text, out markInfo))
                        {
                            ConvertedMidiEvents.Add(textEvent);
                        }
                    }
                    break;
                case MetaEventType.SetTempo:
                    TempoEvent tempoEvent = metaEvent as TempoEvent;
                    if (tempoEvent != null)
                    {
                        // Tempo events are collected from every track, not only from tracks 0 to
                        // 3.
                        TempoEvents.Add(tempoEvent);
                    }
                    break;
            }
        }

        private bool OverlapNoteProcess(NoteOnEvent currentNote, int track)
        {
            bool isTopNote = true;
            foreach (MidiEvent midiEvent in Events.GetTrackEvents(track))
            {
                if (midiEvent.CommandCode != MidiCommandCode.NoteOn)
                {
                    continue;
                }
                NoteOnEvent note = midiEvent as NoteOnEvent;
                // A note hides the current one when it has a paired off event, its span covers the
                // current start and its number is higher. For example, a 60 at tick 240 under a 64
                // spanning ticks 0 to 480 is ignored, while a 64 at tick 240 over a 60 spanning
                // ticks 0 to 480 stays. The current note never hides itself.
                if (note?.OffEvent != null
                    && Contains(currentNote.AbsoluteTime, note.AbsoluteTime, note.NoteLength)
                    && currentNote.NoteNumber < note.NoteNumber)
                {
                    isTopNote = false;
                }
            }
            return isTopNote;
        }

        private static bool Contains(long newStartTime, long noteStartTime, long noteDuration)
        {
            // The span is half-open, so a note that starts exactly where another ends is not
            // covered.
            return newStartTime >= noteStartTime && newStartTime < noteStartTime + noteDuration;
        }
    }

    internal class TELTENIXNoteOnEvent : NoteOnEvent
    {
        /// <summary>
        /// Copies time, channel, note number, velocity and length from the source event, then tags
        /// it with its track and whether it starts or ends the note.
        /// </summary>
        internal TELTENIXNoteOnEvent(NoteOnEvent noteOnEvent, int track, bool isNoteOn)
            : base(noteOnEvent.AbsoluteTime, noteOnEvent.Channel, noteOnEvent.NoteNumber, noteOnEvent.Velocity, noteOnEvent.NoteLength)
        {
            Track = track;
            IsNoteOnEvent = isNoteOn;
        }

        internal int Track { get; private set; }

        internal bool IsNoteOnEvent { get; private set; }
    }
}
