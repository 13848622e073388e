/*
 * MIDI output methods are numbered from one, so the enum's default value, zero, names no member.
 */
namespace Quaneno.Audio.Midi
{
    /// <summary>
    /// Midi出力方式
    /// </summary>
    public enum MidiOutTechnology : int
    {
        MidiPort = 1,
        Synth = 2,
        SquareWaveSynth = 3,
        FMSynth = 4,
        MidiMapper = 5,
        WaveTableSynth = 6,
        SoftwareSynth = 7,
    }
}
