/*
 * Loads a .wsk, .wav or .nyw audio file into memory as a raw byte buffer, a WaveFormat and one int
 * per sample block, plus a list of voice/mute sections and a segment list of section indices. The
 * constructor creates empty lists, stores the path and then dispatches on the lower-cased
 * extension. Each loader closes its reader in a finally block and rethrows any failure. An
 * unrecognized extension leaves Data and Format null and the lists empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Quaneno.Audio.Nyw;
using Quaneno.Audio.Wave;
using Quaneno.Audio.WSK;
using Quaneno.Audio.WSK.Collection;
using NAudio.Wave;
using WaveFileReader = Quaneno.Audio.Wave.WaveFileReader;
using NywSection = Quaneno.Audio.Nyw.NywSection;

namespace Quaneno.Audio.Split
{
    internal class SplitFile
    {
        public SplitFile(string filePath)
        {
            // The lists are created before Open because the .wav and .wsk loaders append to them,
            // while the .nyw loader replaces them.
            this.Samples = new List<int>();
            this.Segment = new List<int>();
            this.Sections = new List<NywSection.VoiceSection>();

            this.FilePath = filePath;
            this.Open(filePath);
        }

        public string FilePath { get; private set; }
        public WaveFormat Format { get; private set; }

        public List<NywSection.VoiceSection> Sections { get; private set; }

        public List<int> Segment { get; private set; }
        public byte[] Data { get; private set; }
        public List<int> Samples { get; set; }

        /// <summary>
        /// Duration in seconds as sample count over sample rate, e.g. 44100 samples at 22050 Hz
        /// give 2.0.
        /// </summary>
        public double Time { get { return (double)this.Samples.Count / (double)this.Format.SampleRate; } }

        private void Open(string filePath)
        {
            try
            {
                string ext = Path.GetExtension(filePath).ToLower();
                switch (ext)
                {
                    case ".wsk":
                        this.openWSK(filePath);
                        break;
                    case ".wav":
                        this.openWAV(filePath);
                        break;
                    case ".nyw":
                        this.openNYW(filePath);
                        break;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Produces one value per block. 8-bit unsigned data is centred and scaled to the 16-bit
        /// range, e.g. byte 200 gives (200 - 128) &lt;&lt; 8 = 18432 and byte 0 gives -32768. Any
        /// other block size reads only the first two bytes of each block as an Int16, so for stereo
        /// or wider blocks only the leading two bytes count.
        /// </summary>
        private List<int> ConverteToSamples(byte[] data, int blockAlign)
        {
            List<int> samples = new List<int>();
            for (int i = 0; i < data.Length; i += blockAlign)
            {
                samples.Add(blockAlign == 1 ? (data[i] - 128) << 8 : BitConverter.ToInt16(data, i));
            }

            return samples;
        }

        /// <summary>
        /// Reads cues, segments and data from a WSK file and builds the format from its rate, bit
        /// depth and channel count.
        /// </summary>
        private void openWSK(string filePath)
        {
            WSKFile file = null;
            try
            {
                file = new WSKFile(filePath);
                file.ReadCue();
                SegmentCollection seg = file.ReadSegment();
                this.Data = file.ReadData();
                this.Format = new WaveFormat(file.SampleRate, file.BitPerSample, file.Channel);
                this.Samples = ConverteToSamples(this.Data, this.Format.BlockAlign);

                foreach (WSK.Core.Section sec in file.Sections)
                {
                    // Voice sections keep their file name; any other type is stored as Mute
                    // without a name.
                    this.Sections.Add(sec.Type == NywSection.SectionType.Voice
                        ? new NywSection.VoiceSection(NywSection.SectionType.Voice, sec.Offset, sec.Length, sec.FileName)
                        : new NywSection.VoiceSection(NywSection.SectionType.Mute, sec.Offset, sec.Length));
                }

                foreach (WSK.Core.Segment sg in seg)
                {
                    // Each segment is reduced to the index of its first section; IndexOf matches
                    // by Section equality, which Section does not override, so an index is found
                    // only when that exact object is in file.Sections, otherwise -1.
                    this.Segment.Add(file.Sections.IndexOf(sg.Data[0]));
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (file != null)
                {
                    file.Close();
                }
            }
        }

        private void openWAV(string filePath)
        {
            WaveFileReader file = null;
            try
            {
                file = new WaveFileReader(filePath);
                this.Data = new byte[file.Length];
                file.Read(this.Data, 0, (int)file.Length);
                this.Format = file.WaveFormat;
                this.Samples = ConverteToSamples(this.Data, this.Format.BlockAlign);
                // A plain WAV has no section data, so the whole file becomes one Mute-typed
                // section spanning Data.Length / BlockAlign samples, with a single segment
                // pointing to index 0.
                this.Sections.Add(new NywSection.VoiceSection(NywSection.SectionType.Mute, 0, this.Data.Length / this.Format.BlockAlign));
                this.Segment.Add(0);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (file != null)
                {
                    file.Close();
                }
            }
        }

        private void openNYW(string filePath)
        {
            NywFileReader file = null;
            try
            {
                file = new NywFileReader(filePath);
                this.Data = new byte[file.Length];
                file.Read(this.Data, 0, (int)file.Length);
                this.Format = new WaveFormat(file.Format.SampleRate, file.Format.BitsPerSample, file.Format.Channels);
                this.Samples = ConverteToSamples(this.Data, this.Format.BlockAlign);
                // Sections and segment indices are copied out of the reader's QInfo into new
                // lists.
                this.Sections = new List<NywSection.VoiceSection>(file.QInfo.Sections);
                this.Segment = new List<int>(file.QInfo.SegmentInfo);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (file != null)
                {
                    file.Close();
                }
            }
        }
    }
}
