/*
 * Pairs a note-on with its note-off. The base NoteOnEvent is built from the off event's time,
 * channel, note, velocity and length. The original note-on and the off event's OffEvent are kept
 * alongside serial and track numbers.
 */
using Quaneno.Audio.Midi;
using NAudio.Midi;

namespace Quaneno.MIDIConverter.Core
{
    class NoteOffEventSet: NoteOnEvent, INoteSerialNumber
    {
        internal NoteOffEventSet(NoteOnEvent noteOnEvent, NoteOnEvent noteOffEvent)
            : base(noteOffEvent.AbsoluteTime, noteOffEvent.Channel, noteOffEvent.NoteNumber, noteOffEvent.Velocity, noteOffEvent.NoteLength)
        {
            OriginalNoteOnEvent = noteOnEvent;
            NoteOffEvent = noteOffEvent.OffEvent;
        }

        internal NoteOnEvent OriginalNoteOnEvent { get; set; }

        internal NoteEvent NoteOffEvent { get; set; }

        public int GlobalSerialNumber { get; set; }
        public int ConvertSerialNumber { get; set; }
        public int TrackNumber { get; set; }
    }
}
