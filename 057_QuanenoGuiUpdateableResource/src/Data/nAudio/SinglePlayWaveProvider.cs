/*
 * NAudio 16-bit provider that plays a sample list once. Read copies samples from a persistent
 * cursor and returns 0 after the last one, which ends playback.
 */
using NAudio.Wave;
using System.Collections.Generic;

namespace Quaneno.Gui.UpdateableResource.Data.nAudio;

class SinglePlayWaveProvider : WaveProvider16
{
    /// <summary>
    /// Index of the next sample to copy. It is never reset, so a finished provider stays finished.
    /// </summary>
    private int _sampleCounter;
    private readonly List<short> Samples;
    public SinglePlayWaveProvider(List<short> samples) => Samples = samples;

    public override int Read(short[] buffer, int offset, int sampleCount)
    {
        var samples = Samples;
        if (_sampleCounter >= samples.Count)
        {
            return 0;
        }
        for (int i = 0; i < sampleCount; i++)
        {
            buffer[i + offset] = samples[_sampleCounter];
            _sampleCounter++;
            if (_sampleCounter >= samples.Count)
            {
                // Short read: returns how many samples were written when the list runs out
                // mid-buffer.
                return i + 1;
            }
        }
        return sampleCount;
    }
}
