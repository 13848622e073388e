/*
 * The VALRATRA event-output contract. The internal interface has one Print method per converted
 * event kind, and the public enum lists the same eleven kinds, numbered 0 to 10 in method order.
 */
using Quaneno.Audio.Midi;

namespace Quaneno.MIDIConverter.VALRATRA
{
    /// <summary>
    /// Receives each converted VALRATRA event; one method per NY7MidiEventConvertType value.
    /// </summary>
    internal interface INY7MidiEventConvertData
    {
        /// <summary>
        /// Notes arrive only as NoteOnEventData, and there is no note-off method in this set.
        /// </summary>
        void PrintPlayNoteEvent(NoteOnEventData noteOnEvent);
        void PrintSetTempoCountEvent(TempoCountEventData tempoCountEvent);
        void PrintSetEnvelopeBaseCountEvent(EnvelopeBaseEventData envelopeBaseEvent);
        void PrintEndCodeEvent(EndCodeEventData endCodeEvent);
        void PrintLongDeltaTimeEvent(LongDeltaTimeEventData longDeltaTimeEvent);
        void PrintPitchBendEvent(PitchBendEventData pitchBendEvent);
        /// <summary>
        /// Corresponds to the ChangeInstrument enum member.
        /// </summary>
        void PrintChangeInstrumentEvent(PatchChangeEventData patchChangeEvent);
        void PrintUserDefMidiEvent(UserDefMidiEventData userDefMidiEvent);
        void PrintSetChannelVolumeEvent(ChannelVolumeEventData channelVolumeEvent);
        void PrintCurrentTempoEvent(CurrentTempoEventData currentTempoEvent);
        void PrintVibratoEvent(VibratoEventData vibratoEvent);
    }
    /// <summary>
    /// Unlike the NY6 enum, this set has no NoteOff or plain DeltaTime kind and no Marker kind. It
    /// adds tempo count, envelope base count, user-defined MIDI and vibrato kinds.
    /// </summary>
    public enum NY7MidiEventConvertType : int
    {
        PlayNote = 0,
        SetTempoCount = 1,
        SetEnvelopeBaseCount = 2,
        EndCode = 3,
        LongDeltaTime = 4,
        PitchBend = 5,
        ChangeInstrument = 6,
        UserDefMidiEvent = 7,
        SetChannelVolume = 8,
        CurrentTempo = 9,
        Vibrato = 10,
    }
}
