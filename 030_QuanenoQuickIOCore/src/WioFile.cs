/*
 * Wraps a raw audio source, keeping its format, samples and cue points, and adds an initially
 * empty set of syncs keyed by int and an empty list of marks. Output as a wave file goes through
 * WavFile and AudioManager.Write.
 */
using System;
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Audio.Telrevan;
using Quaneno.Audio.Wave;
using Quaneno.Audio.Wave.WaveCue;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Quick_IO.Core
{
    public class WioFile:IRawAudioSource 
    {
        public AudioSourceFormat Format { get; }
        public short[] SampleDatas { get; }
        public WaveCuePoint[] CuePoints { get; }
        public ObservableDictionary<int, TelrevanSync> Syncs { get; internal set; } = new ObservableDictionary<int, TelrevanSync>();
        public System.Collections.ObjectModel.ObservableCollection<Quaneno.Audio.Telrevan.Mark> Marks { get; }
        public string RelativeFilePath { get; }
        public string FilePath { get; }


        internal WioFile(IRawAudioSource rawAudioSource)
        {
            this.FilePath = rawAudioSource.FilePath;
            this.RelativeFilePath = rawAudioSource.RelativeFilePath;
            // Only the array reference is kept, so the samples are shared with the source rather
            // than copied.
            this.SampleDatas = rawAudioSource.SampleDatas;
            this.Format = rawAudioSource.Format;
            // A null cue list becomes an empty array, so CuePoints is never null.
            this.CuePoints = rawAudioSource.CuePoints ?? new WaveCuePoint[0];
            this.Marks = new System.Collections.ObjectModel.ObservableCollection<Mark>();
        }
        public void Dispose()
        {

        }

        /// <summary>
        /// Shallow copy: the samples, cue points and marks are shared with this one.
        /// </summary>
        public object Clone() => MemberwiseClone();

        public bool ToWaveFile(string outWaveFileName)
        {
            try
            {
                AudioManager.Write(new WavFile(this), outWaveFileName);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public FileType FileType => FileType.Wio;
    }
}
