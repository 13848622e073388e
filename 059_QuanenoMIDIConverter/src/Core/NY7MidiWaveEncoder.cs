using System;
using System.IO;
using System.Threading;
using NAudio.Wave;
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode;
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Idb3;
using Quaneno.Core;
using Quaneno.MIDIConverter.Utils;
using Quaneno.Util;

namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// VALRATRA chip encoder: a head-only sample is encoded whole and padded with silence, a looping
    /// sample as head (up to the loop start) and tail (the loop), a tail-only sample as its loop alone.
    /// </summary>
    internal class NY7MidiWaveEncoder : AbstractMidiWaveEncoder
    {
        private readonly bool _noiseFilter;

        /// <summary>
        /// Fewest samples a head may have.
        /// </summary>
        private const int MinHeadLength = 4;

        internal NY7MidiWaveEncoder(SubPatchDataBase subPatchDataBase, Idb3File idbFile, bool noiseFilter = false) : base(subPatchDataBase, idbFile)
        {
            _noiseFilter = noiseFilter;
        }

        internal override EncodingResult EncodeAD(IOutputStreamProvider outputStreamProvider, CancellationToken cancellationToken)
        {
            var workDirectory = TempFileManager.CreateTempDirectory();
            try
            {
                var processResult = EncodeWaveDataProcess(ExtractSourceWaveFile(workDirectory));
                switch (SubPatchDataBase.UsedWaveMode)
                {
                    case SourceWaveMode.HeadOnly:
                        return InvokeV7XVoiceEncoder(outputStreamProvider, WriteFullWaveToFile(processResult), true, cancellationToken);
                    case SourceWaveMode.HeadTail:
                        return InvokeV7XVoiceEncoder(outputStreamProvider, WriteAdSectionToFile(processResult), false, cancellationToken);
                    case SourceWaveMode.TailOnly:
                        return InvokeV7XVoiceEncoder(outputStreamProvider, WriteSrSectionToFile(processResult, false), false, cancellationToken);
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            finally
            {
                if (Directory.Exists(workDirectory)) IOUtils.SafeDeleteDirectory(workDirectory);
            }
        }

        /// <summary>
        /// Only a looping sample has a tail of its own; the others give null.
        /// </summary>
        internal override EncodingResult EncodeSR(IOutputStreamProvider outputStreamProvider, CancellationToken cancellationToken)
        {
            if (SubPatchDataBase.UsedWaveMode != SourceWaveMode.HeadTail)
            {
                return null;
            }

            var workDirectory = TempFileManager.CreateTempDirectory();
            try
            {
                var processResult = EncodeWaveDataProcess(ExtractSourceWaveFile(workDirectory));
                return InvokeV7XVoiceEncoder(outputStreamProvider, WriteSrSectionToFile(processResult, false), false, cancellationToken);
            }
            finally
            {
                if (Directory.Exists(workDirectory)) IOUtils.SafeDeleteDirectory(workDirectory);
            }
        }

        /// <summary>
        /// Adjusts the amplitude to the source nodes, optionally filters noise, then resizes the
        /// loop to the VALRATRA multiple; head and tail are cut from the same processed data.
        /// </summary>
        private EncodeWaveDataProcessResult EncodeWaveDataProcess(string extractedSourceFile)
        {
            var audioSource = AudioManager.Read(extractedSourceFile, new AudioReadConfigure
            {
                FileType = FileType.WavFile
            }).AudioSource as WavFile;
            var soundProcess = new SoundProcess(audioSource);
            soundProcess.WaveAmplitudeAdjustment(SubPatchDataBase.SourceNodes);
            if (_noiseFilter) soundProcess.NoiseFilter("3.5");
            var resampleInfo = soundProcess.ResampleMethod(SubPatchDataBase, new ResampleConfig(ChipFamily.VALRATRA, ((AbstractRawAudioSource)audioSource).Format.SamplesPerSecond, SubPatchDataBase.TailAudioSourceEncodeMode));
            return new EncodeWaveDataProcessResult(FormatConvert(((AbstractRawAudioSource)audioSource).Format), soundProcess.OutputShortData, resampleInfo);
        }

        /// <summary>
        /// The head runs from the first sample to the loop start and has at least four samples,
        /// padded with zeros at the end.
        /// </summary>
        private IRawAudioSource WriteAdSectionToFile(EncodeWaveDataProcessResult processResult)
        {
            long loopStart = SubPatchDataBase.LoopRange.StartIndex;
            var sampleRate = processResult.WaveFormat.SampleRate;
            if (processResult.ResampleInfo.IsResample)
            {
                loopStart = processResult.ResampleInfo.NewLoopStart;
                sampleRate = (int)processResult.ResampleInfo.NewSampleRate;
            }

            var headData = SoundProcess.GetWaveSection(0, loopStart, processResult.OutShortData);
            if (headData.Length < MinHeadLength)
            {
                Array.Resize(ref headData, MinHeadLength);
            }

            return new WavFile(sampleRate, headData);
        }

        /// <summary>
        /// A whole head-only sample goes to the encoder that pads silence at its end; heads and
        /// tails of a loop go to the ADSR encoder.
        /// </summary>
        private EncodingResult InvokeV7XVoiceEncoder(IOutputStreamProvider outputStreamProvider, IRawAudioSource source, bool isWholeWave, CancellationToken cancellationToken)
        {
            var result = (isWholeWave
                ? VoiceEncodeManager.Encode(new NY7EncodingConfigure(source, VoiceEncodingFactor.B7, 1, noiseFilterEq: false, outputStreamProvider: outputStreamProvider, cancellationToken: cancellationToken))
                : VoiceEncodeManager.Encode(new NY7MakeADSREncodingConfigure(source, VoiceEncodingFactor.B7, 1, noiseFilterEq: false, outputStreamProvider: outputStreamProvider, cancellationToken: cancellationToken))) as EncodingResult;
            if (result != null && result.Code != EncodingResultCode.OK)
            {
                throw new Exception(MessageServices.GetMaessage(Collection.MidiErrorCode.E0031, SubPatchDataBase.SourceFileInfo.Name ?? ""));
            }

            return result;
        }
    }
}
