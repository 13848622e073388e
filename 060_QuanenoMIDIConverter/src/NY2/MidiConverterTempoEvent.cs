/*
 * Event carrying a tempo value that starts at 0. CopyTo adds the tempo to the base copy.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.MIDIConverter.NY2
{
    class MidiConverterTempoEvent : MidiConverterEvent, IMidiConverterTempoEvent
    {
        public MidiConverterTempoEvent()
        {
            Tempo = 0.0;
            EventType = E_MidiConverterEvents.eMCE_Tempo;
        }

        public override void CopyTo(IMidiConverterEvent iEvent)
        {
            base.CopyTo(iEvent);
            // The cast is unconditional, so any target passed here must implement
            // IMidiConverterTempoEvent.
            IMidiConverterTempoEvent iTempoEvent = (IMidiConverterTempoEvent)iEvent;
            iTempoEvent.Tempo = Tempo;
        }

        public double Tempo { get; set; }
    }
}
