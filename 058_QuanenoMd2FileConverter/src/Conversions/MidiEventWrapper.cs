/*
 * Pairs a MIDI event with the track number it is converted under, which can differ from the track
 * it was read from. ToString shows that track, the absolute time and the command code.
 */
using Quaneno.Audio.Midi;
using NAudio.Midi;

namespace Quaneno.Md2FileConverter.Conversions
{
    class MidiEventWrapper
    {
        public MidiEventWrapper(int track, MidiEvent midiEvent)
        {
            MidiEvent = midiEvent;
            Track = track;
        }

        public int Track { get; }
        public MidiEvent MidiEvent { get; }
        
        public override string ToString()
        {
            return $"trk{Track} {MidiEvent.AbsoluteTime} {MidiEvent.CommandCode}";
        }
    }
}
