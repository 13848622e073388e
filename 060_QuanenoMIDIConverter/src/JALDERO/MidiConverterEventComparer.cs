/*
 * Orders converter events for sorting. Events that Equals reports as equal tie. Otherwise the
 * earlier Time comes first, then the lower Channel, then the lower EventType, and two note events
 * are ranked by note sub-type, pitch and ADDC flag. At the same time, an End event on a lower
 * channel sorts after the events of higher channels, so the End markers of each time step fall
 * behind the other channels' events there.
 */
using System.Collections.Generic;

namespace Quaneno.MIDIConverter.NY2
{
	internal class MidiConverterEventComparer : IComparer<IMidiConverterEvent>
	{
        public int Compare(IMidiConverterEvent iEvent1, IMidiConverterEvent iEvent2)
        {
            //等しい
            if (iEvent1.Equals(iEvent2))
                return 0;

            //時間が違う
            if (iEvent1.Time < iEvent2.Time)
                return -1;

            if (iEvent1.Time > iEvent2.Time)
                return 1;

            //チャンネルが違う
            if (iEvent1.Channel < iEvent2.Channel)
            {
                //Endは最後に来る
                if (iEvent1.EventType == E_MidiConverterEvents.eMCE_End)
                    return 1;
                // When only iEvent2 is End the result is -1, the same as the plain lower-channel
                // order.
                if (iEvent2.EventType == E_MidiConverterEvents.eMCE_End)
                    return -1;

                return -1;
            }
            if (iEvent1.Channel > iEvent2.Channel)
            {
                //Endは最後に来る
                if (iEvent2.EventType == E_MidiConverterEvents.eMCE_End)
                    return -1;
                if (iEvent1.EventType == E_MidiConverterEvents.eMCE_End)
                    return 1;

                return 1;
            }

            //イベントタイプが違う
            if (iEvent1.EventType < iEvent2.EventType)
                return -1;
            if (iEvent1.EventType > iEvent2.EventType)
                return 1;

            //イベントがノートの場合
            if (iEvent1.EventType == E_MidiConverterEvents.eMCE_Note && iEvent2.EventType == E_MidiConverterEvents.eMCE_Note)
            {
                // The casts rely on every eMCE_Note event implementing IMidiConverterNoteEvent;
                // any other object with that type throws InvalidCastException here.
                var conerEvent1 = (IMidiConverterNoteEvent)iEvent1;
                var conerEvent2 = (IMidiConverterNoteEvent)iEvent2;
                //ONとOFFとContのを比較する場合
                if (conerEvent1.NoteEventType == conerEvent2.NoteEventType)
                {
                    // Within one note sub-type the higher pitch comes first, then NoteOn or
                    // NoteOnRelease, then Continue ahead of ContinueNoteOnRelease.
                    if (conerEvent1.Pitch > conerEvent2.Pitch)
                        return -1;
                    if (conerEvent1.Pitch < conerEvent2.Pitch)
                        return 1;

                    if (conerEvent1.ADDC == E_ADDC.eADDC_NoteOn || conerEvent1.ADDC == E_ADDC.eADDC_NoteOnRelease)
                        return -1;
                    if (conerEvent2.ADDC == E_ADDC.eADDC_NoteOn || conerEvent2.ADDC == E_ADDC.eADDC_NoteOnRelease)
                        return 1;

                    if (conerEvent1.ADDC == E_ADDC.eADDC_Continue && conerEvent2.ADDC == E_ADDC.eADDC_ContinueNoteOnRelease)
                        return -1;
                    if (conerEvent2.ADDC == E_ADDC.eADDC_Continue && conerEvent1.ADDC == E_ADDC.eADDC_ContinueNoteOnRelease)
                        return 1;

                    return 0;
                }
                else
                {
                    // When the sub-types differ, NoteOff comes first and any other pair ties.
                    if (conerEvent1.NoteEventType == E_MidiConverterNoteEvents.eMCNE_NoteOff && conerEvent2.NoteEventType != E_MidiConverterNoteEvents.eMCNE_NoteOff)
                        return -1;
                    if (conerEvent2.NoteEventType == E_MidiConverterNoteEvents.eMCNE_NoteOff && conerEvent1.NoteEventType != E_MidiConverterNoteEvents.eMCNE_NoteOff)
                        return 1;
                    return 0;
                }
            }
            return 0;
        }
    }
}
