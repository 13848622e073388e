/*
 * Percussion note event with a sample rate that defaults to 16000. CopyTo extends the base note
 * copy by carrying the rate across, but only to targets that are percussion notes.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.MIDIConverter.NY2
{
    class MidiConverterRhythmEvent : MidiConverterNoteEvent, IMidiConverterRhythmEvent
    {
        public double SampleRate { get; set; }

        /// <summary>
        /// This overload sets no NoteEventType or NoteType; only the other constructor marks the
        /// event as percussion.
        /// </summary>
        public MidiConverterRhythmEvent()
        {
            EventType = E_MidiConverterEvents.eMCE_Note;
            SampleRate = 16000.0;
        }

        public MidiConverterRhythmEvent(E_MidiConverterNoteEvents eNoteEventType)
        {
            SampleRate = 16000.0;
            EventType = E_MidiConverterEvents.eMCE_Note;
            NoteEventType = eNoteEventType;
            NoteType = E_MidiConverterNoteType.eMCNT_Percussion;
        }

        public override void CopyTo(IMidiConverterEvent iEvent)
        {
            base.CopyTo(iEvent);
            // The event type and note type are checked after base.CopyTo, so they are read as the
            // target holds them after the base copy.
            if (iEvent.EventType == E_MidiConverterEvents.eMCE_Note)
            {
                IMidiConverterNoteEvent iNoteEvent = (IMidiConverterNoteEvent)iEvent;
                if (iNoteEvent.NoteType == E_MidiConverterNoteType.eMCNT_Percussion)
                {
                    // Any target whose note type is percussion must implement
                    // IMidiConverterRhythmEvent, or this cast throws InvalidCastException.
                    IMidiConverterRhythmEvent iRhythmEvent = (IMidiConverterRhythmEvent)iEvent;
                    iRhythmEvent.SampleRate = this.SampleRate;
                }
            }
        }
    }
}
