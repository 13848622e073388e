/*
 * Holds one sub-patch: its head and tail samples, their encoding qualities, envelope data and
 * sample rate, and links to its PatchBase and idb file. The export methods hand envelope output to
 * PatchBase. The encode methods create a fresh NY6 or NY7 encoder from PatchBase and IdbFilePath
 * and keep the returned word counts in AdRomSize and SrRomSize. The resample-rate methods compute
 * a rate that shortens the loop to a whole multiple of 4 (NY7) or of the tail quality's multiple
 * (NY6). PatchBase must be set before exporting or encoding.
 */
using System.Collections.Generic;
using System.Drawing;
using Quaneno.Audio.Idb2.MetaData;
using Quaneno.Core;

namespace Quaneno.Audio.Idb2
{
    /// <summary>
    /// A sub-patch read from a legacy bank: head (AD) and tail (SR) samples with their settings.
    /// </summary>
    public class PatchContent : SubPatchDataBase
    {
        public PatchContent(string name)
            : base(name)
        {
        }

        public PatchSample AdPatch { get; set; }

        public PatchSample SrPatch { get; set; }

        public VoiceEncodingFactor AdPatchQulity;

        public VoiceEncodingFactor SrPatchQulity;

        public string EnvelopFilePath;

        public bool HasAdPatch
        {
            // A head sample is either a file (FilePath) or bytes in a stream (Length).
            get { return AdPatch != null && (AdPatch.FilePath != null || AdPatch.Length > 0); }
        }

        public bool HasSrPatch
        {
            // Unlike HasAdPatch, any non-null tail sample counts, without checking for content.
            get { return SrPatch != null; }
        }

        public int SampleRate { get; set; }

        /// <summary>
        /// Tail envelope points: X in milliseconds after the tail starts, Y a level from 0 to 255.
        /// </summary>
        public List<PointF> EnvList { get; set; } = new List<PointF>();

        /// <summary>
        /// Number of values the tail envelope is resampled into, and the time between them.
        /// </summary>
        public int Step { get; set; }

        public int Interval { get; set; }

        /// <summary>
        /// The tail envelope resampled to Step values.
        /// </summary>
        public List<int> Envelopes { get; } = new List<int>();

        public int BitPerSample { get; set; }

        public string IdbFilePath { get; set; }

        public InstrumentDataBase IDB { get; set; }

        public MetaData.PatchBase PatchBase { get; set; }

        public int AdRomSize { get; private set; }

        public int SrRomSize { get; private set; }


        public void ExportEn7File(string fileName)
        {
            PatchBase.ToEn7FirmwareFormater(fileName);
        }

        public void ExportEn6File(string fileName)
        {
            PatchBase.ToEn6FirmwareFormater(fileName);
        }

        public int GetNY7ResampleRate()
        {
            // Loop bounds are inclusive, so LoopStart 0 and LoopEnd 999 give 1000 samples.
            int loopLength = PatchBase.LoopEnd - PatchBase.LoopStart + 1;
            // -1 means no resampling: there is no loop, the loop is already a multiple of 4, or
            // the wave is head-only.
            if (!PatchBase.HasLoop || loopLength % 4 == 0 || PatchBase.UsedWaveMode == MetaData.PatchBase.SourceWaveMode.HeadOnly)
                return -1;

            int newLoopLength = loopLength - loopLength % 4;

            // The rate scales by the shortened loop over the original: 22050 Hz with a 1003-sample
            // loop gives 22050*1000/1003 = 21984. The long product keeps large rates from
            // overflowing int.
            return (int)((long)SampleRate * newLoopLength / loopLength);
        }

        public int GetNY6ResampleRate()
        {
            int loopLength = PatchBase.LoopEnd - PatchBase.LoopStart + 1;

            int multiple = 1;
            // Tone gives 1, B6 5 and B6Low 2. With Tone every length divides evenly, so the result
            // is -1.
            switch (SrPatchQulity) {
                case VoiceEncodingFactor.Tone:
                    multiple = 1;
                    break;
                case VoiceEncodingFactor.B6:
                    multiple = 5;
                    break;
                case VoiceEncodingFactor.B6Low:
                    multiple = 2;
                    break;
            }

            if (!PatchBase.HasLoop || loopLength % multiple == 0 || PatchBase.UsedWaveMode == MetaData.PatchBase.SourceWaveMode.HeadOnly)
                return -1;

            int newLoopLength = loopLength - loopLength % multiple;

            // At 44100 Hz with B6, a 1002-sample loop shortens to 1000, giving 44100*1000/1002 =
            // 44011.
            return (int)(SampleRate * (long)newLoopLength / loopLength);
        }

        public void NY7EncodeAD(string targetFileName)
        {
            // Each call uses a new encoder, and the stored size is the word count the encoder
            // returns.
            AdRomSize = new NY7MidiWaveEncoder(PatchBase, IdbFilePath).EncodeAD(targetFileName);
        }

        public void NY7EncodeSR(string targetFileName)
        {
            // For head-only patches the encoder returns 0, so SrRomSize becomes 0.
            SrRomSize = new NY7MidiWaveEncoder(PatchBase, IdbFilePath).EncodeSR(targetFileName);
        }

        public void NY6EncodeAD(string targetFileName)
        {
            AdRomSize = new NY6MidiWaveEncoder(PatchBase, IdbFilePath).EncodeAD(targetFileName);
        }

        public void NY6EncodeSR(string targetFileName)
        {
            SrRomSize = new NY6MidiWaveEncoder(PatchBase, IdbFilePath).EncodeSR(targetFileName);
        }
    }
}
