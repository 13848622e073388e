/*
 * Turns one sub-patch's source wave into encoded IxbeZo chip data in two passes: EncodeAD for the
 * head and EncodeSR for the tail. Each pass extracts the source wave into a fresh temporary
 * directory and runs it through EncodeWaveDataProcess (amplitude adjustment, optional noise
 * filter, resampling). It then cuts the section that UsedWaveMode calls for and hands it to
 * VoiceEncodeManager with an AD or SR configuration. Each pass removes its own temporary directory
 * whether it succeeds or fails.
 */
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode;
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Idb3;
using NAudio.Wave;
using Quaneno.Audio.Wave;
using Quaneno.Core;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Utils;
using Quaneno.Util;
using System;
using System.IO;
using System.Threading;

namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// Chip encoder for the IxbeZo family that cuts a prepared wave into its head (AD) and tail
    /// (SR) parts, resampling with the M5DX configuration.
    /// </summary>
    internal class IxbeZoMidiWaveEncoder : AbstractMidiWaveEncoder
    {
        /// <summary>
        /// When true, EncodeWaveDataProcess applies NoiseFilter with the argument "3.5" before
        /// resampling.
        /// </summary>
        private readonly bool _noiseFilter;

        //Y5-DRIVERの回避方法探索中
        private const int MinSampleCount = 7;

        //9900Hzを超える音がどうしても必要になった音程用の特別データ
        private const int AppendWaveSize = 20;

        /// <summary>
        /// Reports MinSampleCount, the same 7-sample floor that WriteAdSectionToFile uses when
        /// padding short heads.
        /// </summary>
        internal override int LimiteMinLoopLength { get; } = MinSampleCount;

        internal IxbeZoMidiWaveEncoder(SubPatchDataBase subPatchDataBase, Idb3File idbFilePath, bool noiseFilter = false) : base(subPatchDataBase, idbFilePath)
        {
            _noiseFilter = noiseFilter;
        }

        internal override EncodingResult EncodeAD(IOutputStreamProvider outputStreamProvider, CancellationToken cancellationToken)
        {
            var workDirectory = TempFileManager.CreateTempDirectory();

            EncodingResult result;
            try
            {
                var sourceFile = this.ExtractSourceWaveFile(workDirectory);
                // For All, the full wave is encoded with the head-only flag set. For HeadOnly, the
                // section up to the loop start plus AppendWaveSize samples is encoded. For
                // TailOnly, even this head pass goes through the SR encoder with the tail section.
                switch (SubPatchDataBase.UsedWaveMode)
                {
                    case SourceWaveMode.All:
                        result = InvokeHeadOnlyV5DxVoiceEncoder(outputStreamProvider, WriteFullWaveToFile(EncodeWaveDataProcess(sourceFile), AppendWaveSize), cancellationToken);
                        break;
                    case SourceWaveMode.HeadOnly:
                        result = this.InvokeHeadV5DxVoiceEncoder(outputStreamProvider, WriteAdSectionToFile(EncodeWaveDataProcess(sourceFile)), cancellationToken);
                        break;
                    case SourceWaveMode.TailOnly:
                        result = this.InvokeTailV5DxVoiceEncoder(outputStreamProvider, WriteSrSectionToFile(EncodeWaveDataProcess(sourceFile), false, AppendWaveSize), cancellationToken);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                // The extracted file is deleted here only on success; the finally block removes
                // the whole work directory on every path.
                if (File.Exists(sourceFile)) Services.SafeDeleteFile(sourceFile);
                return result;
            }
            catch (Exception ex)
            {
                // Any failure, including the ArgumentOutOfRangeException for an unknown mode,
                // reaches callers as a plain Exception that carries only the original message.
                throw new Exception(ex.Message);
            }
            finally
            {
                if (Directory.Exists(workDirectory)) IOUtils.SafeDeleteDirectory(workDirectory);
            }
        }

        internal override EncodingResult EncodeSR(IOutputStreamProvider outputStreamProvider, CancellationToken cancellationToken)
        {
            var workDirectory = TempFileManager.CreateTempDirectory();

            EncodingResult result = null;
            try
            {
                var sourceFile = this.ExtractSourceWaveFile(workDirectory);
                switch (SubPatchDataBase.UsedWaveMode)
                {
                    // For All, no tail is encoded and the method returns null, since EncodeAD
                    // already handled the full wave. HeadOnly and TailOnly both encode the tail
                    // section here.
                    case SourceWaveMode.All:
                        break;
                    case SourceWaveMode.HeadOnly:
                    case SourceWaveMode.TailOnly:
                        result = this.InvokeTailV5DxVoiceEncoder(outputStreamProvider, WriteSrSectionToFile(EncodeWaveDataProcess(sourceFile), false, AppendWaveSize), cancellationToken);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                if (File.Exists(sourceFile)) Services.SafeDeleteFile(sourceFile);
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                if (Directory.Exists(workDirectory)) IOUtils.SafeDeleteDirectory(workDirectory);
            }
        }

        /// <summary>
        /// Reads the extracted file as a WAV and scales its amplitude by the sub-patch's source
        /// nodes. It then optionally filters noise and resamples with a ResampleConfig built for
        /// IxbeZo from the source sample rate and the tail encode mode. The result carries the
        /// converted source format, the processed 16-bit samples, and the resample info that the
        /// section writers use to find the loop.
        /// </summary>
        private EncodeWaveDataProcessResult EncodeWaveDataProcess(string extractedSourceFile)
        {
            var audioSource = AudioManager.Read(extractedSourceFile, new AudioReadConfigure
            {
                FileType = FileType.WavFile
            }).AudioSource as WavFile;
            var encodedAudioSourceInfo = new SoundProcess(audioSource);
            encodedAudioSourceInfo.WaveAmplitudeAdjustment(SubPatchDataBase.SourceNodes);
            if (_noiseFilter) encodedAudioSourceInfo.NoiseFilter("3.5");
            var resampleParam = encodedAudioSourceInfo.ResampleMethod(SubPatchDataBase, new ResampleConfig(ChipFamily.IxbeZo, ((AbstractRawAudioSource)audioSource).Format.SamplesPerSecond, SubPatchDataBase.TailAudioSourceEncodeMode));
            return new EncodeWaveDataProcessResult(this.FormatConvert(((AbstractRawAudioSource)audioSource).Format), encodedAudioSourceInfo.OutputShortData, resampleParam);
        }

        private IRawAudioSource WriteAdSectionToFile(EncodeWaveDataProcessResult processResult)
        {
            //リサンプル有無で音を抜き出す基準を決める
            var startLoop = SubPatchDataBase.LoopRange.StartIndex;
            var waveFormat = processResult.WaveFormat;
            // After resampling, the loop start and the sample rate come from ResampleInfo, because
            // the original LoopRange indices no longer match the processed samples.
            if (processResult.ResampleInfo.IsResample)
            {
                startLoop = processResult.ResampleInfo.NewLoopStart;
                waveFormat = new WaveFormat((int)processResult.ResampleInfo.NewSampleRate, 1);
            }

            var waveData = SoundProcess.GetWaveSection(0, startLoop + AppendWaveSize, processResult.OutShortData);

            // This is the number of samples before the loop start, provided the section came back
            // with all AppendWaveSize extra samples.
            var sampleCount = waveData.Length - AppendWaveSize;
            //7sample未満の場合はY5-DRIVERのためにパディングしておく
            if (sampleCount < MinSampleCount)
            {
                var paddingCount = MinSampleCount - sampleCount;
                var paddedData = new short[waveData.Length + paddingCount];
                Buffer.BlockCopy(waveData, 0, paddedData, paddingCount * 2, waveData.Length * 2);
                waveData = paddedData;
            }

            return new WavFile(waveFormat.SampleRate, waveData);
        }

        /// <summary>
        /// Each Invoke method runs VoiceEncodeManager and throws E0031 with the source file name
        /// when the result code is not OK. A result that is not an EncodingResult comes back as
        /// null without an error. This method passes true as the third argument of
        /// IxbeZoMakeADEncodingConfigure; the head variant passes false.
        /// </summary>
        private EncodingResult InvokeHeadOnlyV5DxVoiceEncoder(IOutputStreamProvider outputStreamProvider, IRawAudioSource source, CancellationToken cancellationToken)
        {
            var result = VoiceEncodeManager.Encode(new IxbeZoMakeADEncodingConfigure(source, outputStreamProvider, true, cancellationToken)) as EncodingResult;
            if (result != null && result.Code != EncodingResultCode.OK)
            {
                throw new Exception((MessageServices.GetMaessage(MidiErrorCode.E0031, SubPatchDataBase.SourceFileInfo.Name ?? "")));
            }

            return result;
        }

        private EncodingResult InvokeHeadV5DxVoiceEncoder(IOutputStreamProvider outputStreamProvider, IRawAudioSource source, CancellationToken cancellationToken)
        {
            var result = VoiceEncodeManager.Encode(new IxbeZoMakeADEncodingConfigure(source, outputStreamProvider, false, cancellationToken)) as EncodingResult;
            if (result != null && result.Code != EncodingResultCode.OK)
            {
                throw new Exception((MessageServices.GetMaessage(MidiErrorCode.E0031, SubPatchDataBase.SourceFileInfo.Name ?? "")));
            }

            return result;
        }

        private EncodingResult InvokeTailV5DxVoiceEncoder(IOutputStreamProvider outputStreamProvider, IRawAudioSource source, CancellationToken cancellationToken)
        {
            var result = VoiceEncodeManager.Encode(new IxbeZoMakeSREncodingConfigure(source, outputStreamProvider, cancellationToken)) as EncodingResult;
            if (result != null && result.Code != EncodingResultCode.OK)
            {
                throw new Exception((MessageServices.GetMaessage(MidiErrorCode.E0031, SubPatchDataBase.SourceFileInfo.Name ?? "")));
            }

            return result;
        }
    }
}
