/*
 * Decoded audio held in memory as short samples with its format, cue points and marks. It can
 * write itself to a wave file and can be cloned or disposed.
 */
using Quaneno.Audio.Telrevan;
using Quaneno.Audio.Wave;
using System;
using System.Collections.ObjectModel;
using Quaneno.Audio.Wave.WaveCue;

namespace Quaneno.Audio.Core
{
    public interface IRawAudioSource : IAudioSource, IDisposable, ICloneable
    {
        AudioSourceFormat Format { get; }
        short[] SampleDatas { get; }
        WaveCuePoint[] CuePoints { get; }
        ObservableCollection<Mark> Marks { get; }
        bool ToWaveFile(string outWaveFileName);
        string RelativeFilePath { get; }
    }
}
