/*
 * Encodes a sub-patch's source wave for NX1, once for the AD part and once for the SR part. Each
 * pass extracts the source wave into a temporary directory and reads it. It then applies amplitude
 * adjustment and an optional noise filter, cuts the section that the wave mode and codec call for,
 * and hands it to the voice encoder with a chosen algorithm. The temporary directory is removed in
 * every outcome, and errors are rethrown as plain exceptions carrying the original message.
 */
namespace Quaneno.MIDIConverter.Core
{
    using System;
    using System.IO;
    using System.Threading;
    using Quaneno.Audio;
    using Quaneno.Audio.Core;
    using Quaneno.Audio.Encode;
    using Quaneno.Audio.Idb2;
    using Quaneno.Audio.Idb3;
    using Quaneno.Audio.Wave;
    using Quaneno.Core;
    using Quaneno.MIDIConverter.Collection;
    using Quaneno.MIDIConverter.Utils;
    using Quaneno.Util;
    using IOUtils = Quaneno.Core.IOUtils;

    internal class NX1MidiWaveEncoder : AbstractMidiWaveEncoder
    {
        /// <summary>
        /// Set once at construction; when true, EncodeWaveDataProcess runs the noise filter on
        /// every wave it prepares.
        /// </summary>
        private readonly bool _noiseFilter;

        internal NX1MidiWaveEncoder(SubPatchDataBase subPatchDataBase, Idb3File idbFilePath, bool noiseFilter = false)
            : base(subPatchDataBase, idbFilePath)
        {
            this._noiseFilter = noiseFilter;
        }

        internal override EncodingResult EncodeAD(IOutputStreamProvider outputStreamProvider, CancellationToken cancellationToken)
        {
            // destDir is deleted in the finally block whether encoding succeeds, fails or is
            // cancelled.
            var destDir = TempFileManager.CreateTempDirectory();
            try
            {
                var sourceFilePathName = this.ExtractSourceWaveFile(destDir);

                IRawAudioSource encWaveDataFile;
                // WholeWave encodes every processed sample, FrontCutWave keeps a section depending
                // on the codec, OneCycle is rejected with error E0021, and any other mode is out
                // of range.
                switch (this.SubPatchDataBase.UsedWaveMode)
                {
                    case SourceWaveMode.WholeWave:
                        encWaveDataFile = this.WriteFullWaveToFile(this.EncodeWaveDataProcess(sourceFilePathName));
                        break;
                    case SourceWaveMode.FrontCutWave:
                        var nx1AdSpecialCheck = new NX1SubPatchTable(this.SubPatchDataBase, false);
                        var codec = nx1AdSpecialCheck.Nx1Codec;
                        // For the ADPCM_PCM and uLaw_PCM codecs the AD part uses
                        // WriteSrSectionToFile with looping on. Other codecs keep the head and
                        // tail up to the loop end, with the loop closed.
                        if (codec == NX1Codec.ADPCM_PCM || codec == NX1Codec.uLaw_PCM)
                            encWaveDataFile = this.WriteSrSectionToFile(this.EncodeWaveDataProcess(sourceFilePathName), true);
                        else
                            encWaveDataFile = this.WriteHeadTailSectionToFile(this.EncodeWaveDataProcess(sourceFilePathName), true);
                        break;
                    case SourceWaveMode.OneCycle:
                        throw new Exception(MessageServices.GetMaessage(MidiErrorCode.E0021));
                    default: throw new ArgumentOutOfRangeException();
                }

                // The AD part is encoded as NX1_HH_PCM unless the head source is marked
                // NX1_HH_Noise.
                var encodeMode = VoiceEncodingAlgorithm.NX1_HH_PCM;
                if (this.SubPatchDataBase.HeadAudioSourceEncodeMode == VoiceEncodingAlgorithm.NX1_HH_Noise)
                    encodeMode = VoiceEncodingAlgorithm.NX1_HH_Noise;
                var result= InvokeNX1oiceEncoder(outputStreamProvider, encWaveDataFile, encodeMode, cancellationToken);

                // The extracted source file is removed here only on success; on failure, only the
                // directory cleanup in finally applies.
                if (File.Exists(sourceFilePathName))
                    Services.SafeDeleteFile(sourceFilePathName);

                return result;
            }
            catch (Exception ex)
            {
                // Only the message is kept; the original exception type and stack trace are not
                // carried into the new Exception.
                throw new Exception(ex.Message);
            }
            finally { if (Directory.Exists(destDir)) IOUtils.SafeDeleteDirectory(destDir); }
        }

        /// <summary>
        /// Mirrors EncodeAD for the SR part, differing only in the section cut for the ADPCM_PCM
        /// and uLaw_PCM codecs and in the default algorithm.
        /// </summary>
        internal override EncodingResult EncodeSR(IOutputStreamProvider outputStreamProvider, CancellationToken cancellationToken)
        {
            var destDir = TempFileManager.CreateTempDirectory();
            try
            {
                var sourceFilePathName = this.ExtractSourceWaveFile(destDir);

                IRawAudioSource encWaveDataFile;
                switch (this.SubPatchDataBase.UsedWaveMode)
                {
                    case SourceWaveMode.WholeWave:
                        encWaveDataFile = this.WriteFullWaveToFile(this.EncodeWaveDataProcess(sourceFilePathName));
                        break;
                    case SourceWaveMode.FrontCutWave:
                        var nx1SrSpecialCheck = new NX1SubPatchTable(this.SubPatchDataBase, false);
                        var codec = nx1SrSpecialCheck.Nx1Codec;
                        // With ADPCM_PCM or uLaw_PCM the SR part keeps only the head up to the
                        // loop start. Other codecs use the same head-and-tail cut as the AD part.
                        if (codec == NX1Codec.ADPCM_PCM || codec == NX1Codec.uLaw_PCM)
                            encWaveDataFile = this.WriteHeadSectionToFile(this.EncodeWaveDataProcess(sourceFilePathName));
                        else
                            encWaveDataFile = this.WriteHeadTailSectionToFile(this.EncodeWaveDataProcess(sourceFilePathName), true);
                        break;
                    case SourceWaveMode.OneCycle:
                        throw new Exception(MessageServices.GetMaessage(MidiErrorCode.E0021));
                    default: throw new ArgumentOutOfRangeException();
                }

                // The SR part defaults to uLaw_PCM and switches to NX1_HH_Noise only when the tail
                // source is marked so.
                var encodeMode = VoiceEncodingAlgorithm.uLaw_PCM;
                if (this.SubPatchDataBase.TailAudioSourceEncodeMode == VoiceEncodingAlgorithm.NX1_HH_Noise)
                    encodeMode = VoiceEncodingAlgorithm.NX1_HH_Noise;
                var result = InvokeNX1oiceEncoder(outputStreamProvider, encWaveDataFile, encodeMode, cancellationToken);

                if (File.Exists(sourceFilePathName))
                    Services.SafeDeleteFile(sourceFilePathName);

                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally { if (Directory.Exists(destDir)) IOUtils.SafeDeleteDirectory(destDir); }
        }

        protected override IRawAudioSource WriteFullWaveToFile(EncodeWaveDataProcessResult processResult, int appendSize = 0)
        {
            // The full processed sample array is written at the processed sample rate, with no
            // cutting.
            return new WavFile(processResult.WaveFormat.SampleRate, processResult.OutShortData);
        }

        private EncodeWaveDataProcessResult EncodeWaveDataProcess(string extractedSourceFile)
        {
            // The as cast gives null if the source read is not a WavFile.
            var reader = AudioManager.Read(extractedSourceFile, new AudioReadConfigure(null) { FileType = FileType.Wav }).AudioSource as WavFile;
            SoundProcess soundProcess = new SoundProcess(reader);
            soundProcess.WaveAmplitudeAdjustment(this.SubPatchDataBase.SourceNodes);
            if (this._noiseFilter)
                soundProcess.NoiseFilter("3.5");
            // The wave format goes through FormatConvert, and the resample detail is a fresh empty
            // result because no resampling happens here.
            return new EncodeWaveDataProcessResult(this.FormatConvert(reader.Format), soundProcess.OutputShortData, new ResampleDetailResult());
        }

        private IRawAudioSource WriteHeadTailSectionToFile(EncodeWaveDataProcessResult processResult, bool isLoop = false)
        {
            // For example, a loop ending at index 99 gives a tail index of 100, or 101 when isLoop
            // is set.
            var tailIndex = this.SubPatchDataBase.LoopRange.EndIndex + 1;
            var waveFormat = processResult.WaveFormat;
            if (isLoop)
                tailIndex++;
            var outData = SoundProcess.GetWaveSection(0, tailIndex, processResult.OutShortData);
            // An empty section is replaced by a single zero sample, so the WavFile never has zero
            // samples.
            if (outData.Length == 0)
                outData = new short[1];
            // With looping, the final sample is overwritten by the loop-start sample, but only
            // when StartIndex lies inside the section.
            if (isLoop && outData.Length > this.SubPatchDataBase.LoopRange.StartIndex)
                outData[outData.Length - 1] = outData[this.SubPatchDataBase.LoopRange.StartIndex];
            return new WavFile(waveFormat.SampleRate, outData);
        }

        private IRawAudioSource WriteHeadSectionToFile(EncodeWaveDataProcessResult processResult)
        {
            // The head ends at the loop start index plus one; a loop starting at 40 gives 41, and
            // an empty cut becomes one zero sample.
            var headIndex = this.SubPatchDataBase.LoopRange.StartIndex + 1;
            var waveFormat = processResult.WaveFormat;
            var outData = SoundProcess.GetWaveSection(0, headIndex, processResult.OutShortData);
            if (outData.Length == 0)
                outData = new short[1];
            return new WavFile(waveFormat.SampleRate, outData);
        }

        private static EncodingResult InvokeNX1oiceEncoder(IOutputStreamProvider outputStreamProvider, IRawAudioSource source, VoiceEncodingAlgorithm encodeMode, CancellationToken cancellationToken)
        {
            AbstractNX1EncodingConfigure encodingConfigure;
            // Noise and plain PCM use NX1EncodingConfigure with the Unchanged factor, and
            // NX1_QA_PCM uses the Half factor. uLaw_PCM has its own configure, and any unlisted
            // mode falls through to plain PCM.
            switch (encodeMode)
            {
                case VoiceEncodingAlgorithm.NX1_QA_PCM:
                    encodingConfigure = new NX1EncodingConfigure(source
                        , SampleBitType.NX1_QA_PCM
                        , VoiceEncodingFactor.NX1_Half
                        , false, false, NoiseFilterEqOptimizerType.None, false, null
                        , new QioConfigure()
                        , outputStreamProvider, cancellationToken);
                    break;
                case VoiceEncodingAlgorithm.NX1_HH_Noise:
                    encodingConfigure = new NX1EncodingConfigure(source
                        , SampleBitType.NX1_Noise
                        , VoiceEncodingFactor.NX1_Unchanged
                        , false, false, NoiseFilterEqOptimizerType.None, false, null
                        , new QioConfigure()
                        , outputStreamProvider, cancellationToken);
                    break;
                case VoiceEncodingAlgorithm.uLaw_PCM:
                    encodingConfigure = new NX1ULawEncodingConfigure(source
                        , false, false, NoiseFilterEqOptimizerType.None, false, outputStreamProvider, cancellationToken);
                    break;
                case VoiceEncodingAlgorithm.NX1_HH_PCM:
                default:
                    encodingConfigure = new NX1EncodingConfigure(source
                        , SampleBitType.NX1_PCM
                        , VoiceEncodingFactor.NX1_Unchanged
                        , false, false, NoiseFilterEqOptimizerType.None, false, null
                        , new QioConfigure()
                        , outputStreamProvider, cancellationToken);
                    break;
            }
            // The as cast yields null if the encoder returns something other than an
            // EncodingResult.
            return VoiceEncodeManager.Encode(encodingConfigure) as EncodingResult;
        }
    }
}
