/*
 * Holds audio taken over from another raw audio source under the Geax file type. It adds an
 * observable list of marks and an observable dictionary of TelrevanSync entries keyed by int, and
 * it can write itself out as a WAV file.
 */
using System;
using System.Collections.ObjectModel;
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Audio.Telrevan;
using Quaneno.Audio.Wave;
using Quaneno.Audio.Wave.WaveCue;
using Quaneno.Core;
using Quaneno.Util;
namespace Quaneno.Quick_IO.Core
{
    public class GeaxFile : IRawAudioSource
    {
        public AudioSourceFormat Format { get; }

        public short[] SampleDatas { get; }

        public WaveCuePoint[] CuePoints { get; }

        public ObservableCollection<Mark> Marks { get; }

        /// <summary>
        /// Starts empty, and only code in this assembly can replace it with another dictionary.
        /// </summary>
        public ObservableDictionary<int, TelrevanSync> Syncs { get; internal set; } = new ObservableDictionary<int, TelrevanSync>();

        public string RelativeFilePath { get; }

        public string FilePath { get; }

        public FileType FileType => FileType.Geax;

        internal GeaxFile(IRawAudioSource rawAudioSource)
        {
            FilePath = rawAudioSource.FilePath;
            RelativeFilePath = rawAudioSource.RelativeFilePath;
            SampleDatas = rawAudioSource.SampleDatas;
            Format = rawAudioSource.Format;
            // A source without cue points gets an empty array, so CuePoints is never null.
            CuePoints = rawAudioSource.CuePoints ?? new WaveCuePoint[0];
            Marks = new ObservableCollection<Mark>();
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
            // Any failure while writing is turned into a false result instead of an exception.
            try
            {
                AudioManager.Write(new Quaneno.Audio.Core.WavFile(this), outWaveFileName);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
