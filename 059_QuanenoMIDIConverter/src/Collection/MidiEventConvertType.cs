/*
 * Names the kinds of converted event; members count up from 0, except that CurrentTempo restarts
 * the count.
 */
namespace Quaneno.MIDIConverter.Collection {
    public enum MidiEventConvertType {
        PlayNote,
        SetTempoCount,
        SetEnvelopeBaseCount,
        EndCode,
        LongDeltaTime,
        PitchBend,
        ChangeInstrument,
        UserDefMidiEvent,
        /// <summary>
        /// The explicit 9 leaves the value 8 without a member, so Vibrato is 10 and
        /// DrumNoteOnWithoutVelocity is 31.
        /// </summary>
        CurrentTempo = 9,
        Vibrato,
        NoteOn,
        NoteOff,
        DeltaTime,
        ChannelVolume,
        Marker,
        Stop,
        Beat,
        TonePitch,
        ChangeEnvelope,
        EnvelopeCount,
        VoiceMelody,
        ToneType,
        InitialData,
        Pan,
        ShortMarker,
        NoteOnExt,
        VoiceMelodyVolume,
        NoteOnWithoutVelocity,
        DeltaTimeLow,
        DeltaTimeHigh,
        DrumNoteOnWithoutVelocity
    }
}
