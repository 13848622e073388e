/*
 * A note-on tied to the patch change it plays under. It copies time, channel, note, velocity and
 * length into the base so it can stand in for the note, and keeps the original event and the patch
 * change.
 */
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.NY6;

namespace Quaneno.MIDIConverter
{
	//切替先によってNoteOnEventを分割するクラス
	public class NoteOnEventSet : NoteOnEvent
	{
		//切替先が複数またがる場合用
		public NoteOnEventSet(NoteOnEvent noteOnEvent,
							  PatchChangeEvent patchChangeEvent)
		: base(noteOnEvent.AbsoluteTime, noteOnEvent.Channel, noteOnEvent.NoteNumber, noteOnEvent.Velocity, noteOnEvent.NoteLength)
		{
			NoteOnEvent = noteOnEvent;
			PatchChangeEvent = patchChangeEvent;
		}

		public NoteOnEvent NoteOnEvent { get; set; }

		public PatchChangeEvent PatchChangeEvent { get; set; }
	}
}
