/*
 * Builds a working copy of a raw audio source for encoding. The format is cloned, the samples are
 * copied into a new array, and cue points, marks and, for TELREVAN files only, syncs are cloned
 * element by element into new collections. Path, file type and relative path are read through from
 * the original on each access.
 */
using System;
using System.Collections.ObjectModel;
using Quaneno.Audio.Core;
using Quaneno.Audio.Telrevan;
using Quaneno.Audio.Wave;
using Quaneno.Core;
using Quaneno.Util;
using Quaneno.Audio.Wave.WaveCue;

namespace Quaneno.Audio.Encode
{
    internal class EncodeAudioSource
    {
        internal IRawAudioSource OriginalSource { get; }

        internal string FilePath => OriginalSource.FilePath;
        internal FileType FileType => OriginalSource.FileType;

        internal AudioSourceFormat Format { get; }

        /// <summary>
        /// Settable so the samples can be replaced; the constructor fills it with a copy of the
        /// source's array.
        /// </summary>
        internal short[] SampleDatas { get; set; } = new short[0];

        internal WaveCuePoint[] CuePoints { get; } = new WaveCuePoint[0];

        internal ObservableCollection<Mark> Marks { get; } = new ObservableCollection<Mark>();

        internal ObservableDictionary<int, TelrevanSync> Syncs { get; } = new ObservableDictionary<int, TelrevanSync>();

        internal string RelativeFilePath => OriginalSource.RelativeFilePath;

        internal EncodeAudioSource(IRawAudioSource source)
        {
            OriginalSource = source;
            Format = source.Format.Clone();
            // A null array or collection on the source is treated as empty throughout.
            var sampleDatas = source.SampleDatas ?? new short[0];
            SampleDatas = new short[sampleDatas.Length];
            // BlockCopy counts bytes, so the element count is doubled for two-byte shorts.
            Buffer.BlockCopy(sampleDatas, 0, SampleDatas, 0, SampleDatas.Length * 2);
            var cuePoints = source.CuePoints ?? new WaveCuePoint[0];
            CuePoints = new WaveCuePoint[cuePoints.Length];
            for (var i = 0; i < CuePoints.Length; i++)
            {
                CuePoints[i] = cuePoints[i].Clone();
            }
            var marks = source.Marks ?? new ObservableCollection<Mark>();
            foreach (var m in marks)
            {
                Marks.Add(m.Clone());
            }

            // Only TELREVAN files carry syncs; for other sources Syncs stays empty.
            var telrevanFile = source as TelrevanFile;
            if (telrevanFile == null) return;
            var syncs = telrevanFile.Syncs ?? new ObservableDictionary<int, TelrevanSync>();
            foreach (var pair in syncs)
            {
                Syncs.Add(pair.Key, pair.Value.Clone());
            }
        }
    }
}
