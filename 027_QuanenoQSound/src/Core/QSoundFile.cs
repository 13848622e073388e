/*
 * In-memory model of one open audio file: 16-bit samples, cue points, a per-file undo manager,
 * sections, segments, format, path and change flags. Constructors chain so each overload fills the
 * samples first, then adds cue points and any NYW metadata. Save rebuilds a NYW file from the
 * current state and writes it through AudioManager, after which the file counts as NYW. Commands
 * edit Samples and CuePoints in place and set IsFileChange themselves.
 */
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Audio.Wave;
using WaveFormat = NAudio.Wave.WaveFormat;
using WaveFormatEncoding = NAudio.Wave.WaveFormatEncoding;
using Quaneno.Core;
using Quaneno.QSound.UndoRedo;
using System;
using System.Collections.Generic;
using System.IO;
using System.Speech.AudioFormat;
using Quaneno.Audio.Wave.WaveCue;

namespace Quaneno.QSound.Core
{
    class QSoundFile
    {
        /// <summary>
        /// Starts as an empty NywFileInfo so Save still has metadata to fill in. It is replaced
        /// only when the last constructor gets a non-null one.
        /// </summary>
        private readonly NywFileInfo nywInfo = new NywFileInfo();

        /// <summary>
        /// The list instance never changes; callers edit its contents in place.
        /// </summary>
        public List<short> Samples { get; } = new List<short>();

        public List<WaveCuePoint> CuePoints { get; } = new List<WaveCuePoint>();

        /// <summary>
        /// Each file has its own undo manager, so undo history does not cross between files.
        /// </summary>
        public QSoundUndoManager UndoManager { get; } = new QSoundUndoManager();

        public List<string> SubFileNames { get; set; } = new List<string>();

        /// <summary>
        /// Base constructor. It takes the last write time from disk at path and copies the samples
        /// one by one, so later edits do not touch the caller's array.
        /// </summary>
        public QSoundFile(string path, FileType fileType, WaveFormat format, short[] datas)
        {
            FileType = fileType;
            IsProcess = false;
            IsFileChange = false;
            Segment = new SegmentCollection();
            Sections = new SectionCollection();
            FilePath = path;
            Format = format;
            LastWriteTime = File.GetLastWriteTime(path);
            foreach (short d in datas)
            {
                Samples.Add(d);
            }
        }

        /// <summary>
        /// Builds a PCM NAudio WaveFormat from a System.Speech AudioSourceFormat, then adds any cue
        /// points. A null array is allowed.
        /// </summary>
        public QSoundFile(string path, FileType fileType, AudioSourceFormat format, WaveCuePoint[] points, short[] data)
            : this(path, fileType, WaveFormat.CreateCustomFormat(WaveFormatEncoding.Pcm, format.SamplesPerSecond, format.ChannelCount, format.AverageBytesPerSecond, format.BlockAlign, format.BitsPerSample), data)
        {
            if (points != null)
            {
                CuePoints.AddRange(points);
            }
        }

        public QSoundFile(string path, FileType fileType, WaveFormat format, WaveCuePoint[] points, short[] data)
            : this(path, fileType, format, data)
        {
            if (points != null)
            {
                CuePoints.AddRange(points);
            }
        }

        /// <summary>
        /// With nywInfo, the sections and segments are copied from it into new collections. With
        /// null, the empty collections from the base constructor stay.
        /// </summary>
        public QSoundFile(string path, FileType fileType, WaveFormat format, WaveCuePoint[] points, NywFileInfo nywInfo, short[] data)
            : this(path, fileType, format, points, data)
        {
            if (nywInfo != null)
            {
                this.nywInfo = nywInfo;
                Sections = new SectionCollection(nywInfo.Sections);
                Segment = new SegmentCollection(nywInfo.SegmentInfo);
            }
        }

        public FileType FileType { get; private set; }

        public string FilePath { get; set; }

        public WaveFormat Format { get; set; }

        public SectionCollection Sections { get; set; }

        public SegmentCollection Segment { get; set; }

        /// <summary>
        /// Duration in seconds: sample count over sample rate, so 88200 samples at 44100 Hz gives
        /// 2.0. The channel count is not divided out.
        /// </summary>
        public double Time
        {
            get
            {
                return (double)Samples.Count / (double)Format.SampleRate;
            }
        }

        public bool IsFileChange { get; set; }

        public bool IsProcess { get; set; }

        /// <summary>
        /// Sections and segments are written back into nywInfo first, so the saved metadata matches
        /// the collections.
        /// </summary>
        public void Save(string path)
        {
            nywInfo.Sections = Sections.ToArray();
            nywInfo.SegmentInfo = Segment.ToArray();
            AudioSourceFormat sourceFormat = new AudioSourceFormat(EncodingFormat.Pcm, Format.SampleRate, Format.BitsPerSample, Format.Channels, Format.AverageBytesPerSecond, Format.BlockAlign, Samples.Count);
            AudioManager.Write(new NywFile(sourceFormat, Samples.ToArray(), nywInfo, CuePoints.ToArray()), path);
            // After a save the file is treated as NYW whatever type it was loaded as.
            FileType = FileType.Nyw;
        }

        /// <summary>
        /// Reads one Int16 from the start of each block. With blockAlign 4 (16-bit stereo), it
        /// keeps only the first channel of each frame. blockAlign must be positive, and a final
        /// block shorter than two bytes makes BitConverter throw.
        /// </summary>
        public static List<short> ConverteToSamples(byte[] data, int blockAlign)
        {
            List<short> samples = new List<short>();
            for (int index = 0; index < data.Length; index += blockAlign)
            {
                samples.Add(BitConverter.ToInt16(data, index));
            }
            return samples;
        }

        public DateTime LastWriteTime { get; set; }

        /// <summary>
        /// Sorts the file's own CuePoints list by Position, so the new order persists, then returns
        /// an array of the same cue objects.
        /// </summary>
        public WaveCuePoint[] GetCueSortArray()
        {
            CuePoints.Sort(new Comparison<WaveCuePoint>(CompareDinosByPosition));
            return CuePoints.ToArray();
        }

        /// <summary>
        /// Returns new cue points built from each one's ID, Position and SampleOffset, so changing
        /// them leaves the file's list untouched.
        /// </summary>
        public WaveCuePoint[] GetCueArray()
        {
            if (CuePoints != null)
            {
                WaveCuePoint[] cues = new WaveCuePoint[CuePoints.Count];
                for (int i = 0; i < CuePoints.Count; i++)
                {
                    cues[i] = new WaveCuePoint(CuePoints[i].ID, CuePoints[i].Position, CuePoints[i].SampleOffset);
                }
                return cues;
            }
            return null;
        }

        /// <summary>
        /// Orders by Position, with nulls first. Equal positions compare as 0, and since List.Sort
        /// is unstable, tied cues keep no set order.
        /// </summary>
        private int CompareDinosByPosition(WaveCuePoint x, WaveCuePoint y)
        {
            if (x == null)
            {
                if (y == null)
                {
                    return 0;
                }
                return -1;
            }
            if (y == null)
            {
                return 1;
            }
            int result = x.Position.CompareTo(y.Position);
            if (result != 0)
            {
                return result;
            }
            return 0;
        }
    }
}
