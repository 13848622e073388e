/*
 * Wave-out capability bits, each a distinct power of two, combined as a mask.
 */
using System;

namespace Quaneno.Audio.Wave
{
    [Flags]
    internal enum WaveOutSupport
    {
        Pitch = 1,
        PlaybackRate = 2,
        Volume = 4,
        LRVolume = 8,
        Sync = 16,
        SampleAccurate = 32,
    }
}
