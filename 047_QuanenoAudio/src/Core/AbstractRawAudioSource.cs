using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;
using Quaneno.Audio.Telrevan;
using Quaneno.Audio.Wave;
using Quaneno.Audio.Wave.WaveCue;
using Quaneno.Core;

namespace Quaneno.Audio.Core
{
    /// <summary>
    /// Base of the sources that hold 16-bit samples (wave, nyw, telrevan, mp3).
    /// </summary>
    public abstract class AbstractRawAudioSource : IRawAudioSource
    {
        public string FilePath { get; internal set; }

        public abstract FileType FileType { get; }

        public AudioSourceFormat Format { get; internal set; }

        public short[] SampleDatas { get; internal set; }

        public WaveCuePoint[] CuePoints { get; internal set; } = new WaveCuePoint[0];

        public virtual ObservableCollection<Mark> Marks { get; internal set; } = new ObservableCollection<Mark>();

        public virtual string RelativeFilePath { get; internal set; }

        /// <summary>
        /// Writes the samples as a 16-bit PCM wave file with the cue points, if any. Returns false
        /// when the file could not be written.
        /// </summary>
        public bool ToWaveFile(string outWaveFileName)
        {
            try
            {
                using (var stream = new FileStream(outWaveFileName, FileMode.Create))
                {
                    WriteWave(stream);
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// RIFF "WAVE" with the chunks "fmt ", "data" and, when there are cue points, "cue " and
        /// the "LIST" of their labels.
        /// </summary>
        internal void WriteWave(Stream stream)
        {
            var samples = this.SampleDatas ?? new short[0];
            var channels = (short)Math.Max(1, this.Format?.ChannelCount ?? 1);
            var sampleRate = this.Format?.SamplesPerSecond ?? 0;
            var dataSize = samples.Length * 2;
            var cueChunk = this.CuePoints != null && this.CuePoints.Length > 0 ? new WaveCueChunk(this.CuePoints) : null;
            var labelList = cueChunk == null ? null : WaveFileWriter.CreateLabelList(this.CuePoints);

            var writer = new BinaryWriter(stream, Encoding.ASCII);
            WaveFileWriter.WriteHeader(writer, channels, sampleRate, 16, dataSize, cueChunk, labelList);
            var bytes = new byte[dataSize];
            Buffer.BlockCopy(samples, 0, bytes, 0, dataSize);
            writer.Write(bytes);
            if ((dataSize & 1) != 0)
            {
                writer.Write((byte)0);
            }
            WaveFileWriter.WriteCues(writer, cueChunk, labelList);

            writer.Flush();
        }

        /// <summary>
        /// Copy whose sample array and format are its own.
        /// </summary>
        public object Clone()
        {
            var source = (AbstractRawAudioSource)this.MemberwiseClone();
            source.SampleDatas = (short[])this.SampleDatas?.Clone();
            source.Format = this.Format?.Clone();
            return source;
        }

        public void Dispose()
        {
            this.Dispose(this);
            this.SampleDatas = null;
            this.CuePoints = null;
        }

        /// <summary>
        /// Releases what the derived source holds.
        /// </summary>
        protected abstract void Dispose(AbstractRawAudioSource audioSource);
    }
}
