/*
 * Stands for a note-off paired with its note-on: it takes the off event's tick, channel, note,
 * velocity and length, and keeps the original note-on and that event's own OffEvent.
 */
using Quaneno.Audio.Midi;
using NAudio.Midi;

namespace Quaneno.MIDIConverter
{
	public class NoteOffEventSet : NoteOnEvent
	{
		public NoteOffEventSet(NoteOnEvent noteOnEvent, NoteOnEvent noteOffEvent) :
			base(noteOffEvent.AbsoluteTime, noteOffEvent.Channel, noteOffEvent.NoteNumber,
			     noteOffEvent.Velocity, noteOffEvent.NoteLength)
		{
			OriginalNoteOnEvent = noteOnEvent;
			NoteOffEvent = noteOffEvent.OffEvent;
		}

		public NoteOnEvent OriginalNoteOnEvent { get; set; }
		public NoteEvent NoteOffEvent { get; set; }
	}
}
