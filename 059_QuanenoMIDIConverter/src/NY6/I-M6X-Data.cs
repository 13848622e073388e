/*
 * The NY6 event-output contract. The interface is a sink with one Print method per converted event
 * kind. The enum names the same ten kinds, numbered 0 to 9 in the same order as the methods.
 */
using Quaneno.Audio.Midi;

namespace Quaneno.MIDIConverter.NY6
{
    public interface INY6MidiEventConvertData
    {
        void PrintNoteOnEvent(NoteOnEventData noteOnEvent);
        void PrintNoteOffEvent(NoteOffEventData noteOffEvent);
        void PrintDeltaTimeEvnet(DeltaTimeEventData deltaTimeEvent);
        void PrintLongDeltaTimeEvent(LongDeltaTimeEventData longDeltaTimeEvent);
        void PrintEndCodeEvent(EndCodeEventData endCodeEvent);
        /// <summary>
        /// Program changes arrive as PatchChangeEventData and correspond to the ChangeInstrument
        /// enum member.
        /// </summary>
        void PrintProgramChangeEvent(PatchChangeEventData patchChangeEvent);
        void PrintChannelVolumeEvent(ChannelVolumeEventData channelVolumeEvent);
        void PrintPitchBendEvent(PitchBendEventData pitchBendEvent);
        void PrintMarkerEvent(MarkerEventData markerEvent);
        void PrintCurrentTempoEvent(CurrentTempoEventData currentTempoEvent);
    }

    /// <summary>
    /// NoteOn and NoteOff are separate kinds here, and DeltaTime and LongDeltaTime are two distinct
    /// timing kinds.
    /// </summary>
    public enum NY6MidiEventConvertType : int
    {
        NoteOn = 0,
        NoteOff = 1,
        DeltaTime = 2,
        LongDeltaTime = 3,
        EndCode = 4,
        ChangeInstrument = 5,
        ChannelVolume = 6,
        PitchBend = 7,
        Marker = 8,
        CurrentTempo = 9,
    }
}
