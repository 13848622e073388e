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
    /// NY6 chip encoder: a head-only sample is encoded whole, a looping sample as head (up to the
    /// loop start) and tail (the loop), a tail-only sample as its loop alone.
    /// </summary>
    internal class NY6MidiWaveEncoder : AbstractMidiWaveEncoder
    {
        private readonly bool _noiseFilter;

        internal NY6MidiWaveEncoder(SubPatchDataBase subPatchDataBase, Idb3File idbFile, bool noiseFilter = false) : base(subPatchDataBase, idbFile)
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
                        return InvokeV6XVoiceEncoder(outputStreamProvider, WriteFullWaveToFile(processResult), cancellationToken);
                    case SourceWaveMode.HeadTail:
                        return InvokeV6XVoiceEncoder(outputStreamProvider, WriteAdSectionToFile(processResult), cancellationToken);
                    case SourceWaveMode.TailOnly:
                        return InvokeV6XVoiceEncoder(outputStreamProvider, WriteSrSectionToFile(processResult, false), cancellationToken);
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
                return InvokeV6XVoiceEncoder(outputStreamProvider, WriteSrSectionToFile(processResult, false), cancellationToken);
            }
            finally
            {
                if (Directory.Exists(workDirectory)) IOUtils.SafeDeleteDirectory(workDirectory);
            }
        }

        /// <summary>
        /// Adjusts the amplitude to the source nodes, optionally filters noise, then resizes the
        /// loop to the NY6 multiple; head and tail are cut from the same processed data.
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
            var resampleInfo = soundProcess.ResampleMethod(SubPatchDataBase, new ResampleConfig(ChipFamily.NY6, ((AbstractRawAudioSource)audioSource).Format.SamplesPerSecond, SubPatchDataBase.TailAudioSourceEncodeMode));
            return new EncodeWaveDataProcessResult(FormatConvert(((AbstractRawAudioSource)audioSource).Format), soundProcess.OutputShortData, resampleInfo);
        }

        /// <summary>
        /// The head runs from the first sample to the loop start and is padded with leading zeros
        /// to a multiple of the head encoding's sample group.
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
            var multiple = Services.GetMidiConvertConfig(ChipFamily.NY6).LoopLimitedMultiple(SubPatchDataBase.HeadAudioSourceEncodeMode);
            var offset = headData.Length % multiple;
            if (offset != 0)
            {
                // Zeros go in front, so the head still starts from silence.
                var paddedData = new short[headData.Length + multiple - offset];
                Array.Copy(headData, 0, paddedData, multiple - offset, headData.Length);
                headData = paddedData;
            }

            return new WavFile(sampleRate, headData);
        }

        private EncodingResult InvokeV6XVoiceEncoder(IOutputStreamProvider outputStreamProvider, IRawAudioSource source, CancellationToken cancellationToken)
        {
            var result = VoiceEncodeManager.Encode(new NY6EncodingConfigure(source, split: true, noiseFilterEq: false, outputStreamProvider: outputStreamProvider, cancellationToken: cancellationToken)) as EncodingResult;
            if (result != null && result.Code != EncodingResultCode.OK)
            {
                throw new Exception(MessageServices.GetMaessage(Collection.MidiErrorCode.E0031, SubPatchDataBase.SourceFileInfo.Name ?? ""));
            }

            return result;
        }
    }
}
