using System;
using System.Threading;
using NAudio.Wave;
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode;
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Idb3;
using Quaneno.Core;

namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// Base for the chip encoders that take a sub-patch's source wave out of the instrument
    /// database and encode it whole, as head (AD) or as loop tail (SR).
    /// </summary>
    internal abstract class AbstractMidiWaveEncoder
    {
        protected AbstractMidiWaveEncoder(SubPatchDataBase subPatchDataBase, Idb3File idbFile)
        {
            this.SubPatchDataBase = subPatchDataBase;
            this.IdbFile = idbFile;
        }

        protected SubPatchDataBase SubPatchDataBase { get; }

        protected Idb3File IdbFile { get; }

        /// <summary>
        /// Fewest samples a loop tail may have.
        /// </summary>
        internal virtual int LimiteMinLoopLength { get; } = 4;

        internal abstract EncodingResult EncodeAD(IOutputStreamProvider outputStreamProvider, CancellationToken cancellationToken);

        internal abstract EncodingResult EncodeSR(IOutputStreamProvider outputStreamProvider, CancellationToken cancellationToken);

        /// <summary>
        /// Extracts the sub-patch's source wave into the directory and returns its path.
        /// </summary>
        protected string ExtractSourceWaveFile(string workDirectory)
        {
            return this.IdbFile.ExtractSingleSourceFile(this.SubPatchDataBase.SourceFileInfo.Name, workDirectory);
        }

        protected WaveFormat FormatConvert(AudioSourceFormat format)
        {
            return new WaveFormat(format.SamplesPerSecond, format.BitsPerSample, format.ChannelCount);
        }

        /// <summary>
        /// The whole wave without its trailing silence, followed by appendSize samples of silence
        /// that the driver may read past the end.
        /// </summary>
        protected virtual IRawAudioSource WriteFullWaveToFile(EncodeWaveDataProcessResult processResult, int appendSize = 0)
        {
            var waveData = SoundProcess.RemoveZeroDataOfEnd(processResult.OutShortData);
            var outData = new short[waveData.Length + appendSize];
            Array.Copy(waveData, outData, waveData.Length);
            return new WavFile(processResult.WaveFormat.SampleRate, outData);
        }

        /// <summary>
        /// The loop section, at the resampled loop points and rate when the wave was resampled. It
        /// is followed by its own first samples as the loop plays on: one when isLoop closes the
        /// loop, plus appendSize more that the driver may read ahead.
        /// </summary>
        protected IRawAudioSource WriteSrSectionToFile(EncodeWaveDataProcessResult processResult, bool isLoop, int appendSize = 0)
        {
            long startIndex;
            long endIndex;
            var sampleRate = processResult.WaveFormat.SampleRate;
            // Without resampling the loop end is inclusive, hence the +1 for an exclusive end.
            if (processResult.ResampleInfo.IsResample)
            {
                startIndex = processResult.ResampleInfo.NewLoopStart;
                endIndex = processResult.ResampleInfo.NewLoopEnd;
                sampleRate = (int)processResult.ResampleInfo.NewSampleRate;
            }
            else
            {
                startIndex = this.SubPatchDataBase.LoopRange.StartIndex;
                endIndex = this.SubPatchDataBase.LoopRange.EndIndex + 1;
            }

            var loopData = SoundProcess.GetWaveSection(startIndex, endIndex, processResult.OutShortData);
            if (loopData.Length < this.LimiteMinLoopLength)
            {
                throw new Exception(string.Format("The length of wave tail of {0} must be more then {1} samples.", this.SubPatchDataBase.SourceFileInfo.Name, this.LimiteMinLoopLength));
            }

            var extraCount = (isLoop ? 1 : 0) + appendSize;
            var outData = new short[loopData.Length + extraCount];
            Array.Copy(loopData, outData, loopData.Length);
            for (var index = 0; index < extraCount; index++)
            {
                outData[loopData.Length + index] = loopData[index % loopData.Length];
            }

            return new WavFile(sampleRate, outData);
        }
    }
}
