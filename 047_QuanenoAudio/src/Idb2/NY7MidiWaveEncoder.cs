/*
 * Encodes a patch's head (AD) and tail (SR) sections for NY7 and returns their encoded size in
 * words. It follows the same steps as the NY6 encoder: extract the source wave, adjust amplitude,
 * resize the loop, write one section to a temporary .wav, encode it, and delete the temporary
 * files. Unlike NY6, the loop multiple is always NY7LimitedTimes and the encoding factor collapses
 * to Tone or B7. A head-only wave goes through NY7EncodingConfigure, while sections of looped
 * patches go through NY7MakeADSREncodingConfigure.
 */
using System;
using System.IO;
using Quaneno.Audio.Encode;
using Quaneno.Audio.Idb2.MetaData;
using Quaneno.Audio.Idb2.Wave;
using Quaneno.Audio.Wave;
using Quaneno.Core;
using NAudio.Wave;
using WaveFileWriter = NAudio.Wave.WaveFileWriter;

namespace Quaneno.Audio.Idb2
{
    internal class NY7MidiWaveEncoder : absMidiWaveEncoder
    {
        /// <summary>
        /// VALRATRA loops are resized to a multiple of 4 samples.
        /// </summary>
        private const int NY7LimitedTimes = 4;

        public NY7MidiWaveEncoder(MetaData.PatchBase patchBase, string idbFilePath) : base(patchBase, idbFilePath)
        { }

        public override int EncodeAD(string targetFileName)
        {
            // The .wav path is the target with its extension swapped and is deleted afterwards, so
            // the target must not already end in .wav.
            var wavFile = Path.ChangeExtension(targetFileName, "wav");
            var tempSourceFile = ExtractSourceWaveFile(targetFileName);

            try
            {
                // HeadOnly encodes the full wave, HeadTail the part before the loop, and Tail its
                // tail section with the tail mode.
                switch (PatchBase.UsedWaveMode) {
                    case MetaData.PatchBase.SourceWaveMode.HeadOnly:
                    {
                        var processResult = EncodeWaveDataProcess(tempSourceFile);

                        WriteFullWaveToFile(processResult, wavFile);

                        return CallEncoderWithPadingZeroInTheEnd(wavFile, PatchBase.HeadAudioSourceEncodeMode);
                    }

                    case MetaData.PatchBase.SourceWaveMode.HeadTail:
                    {
                        var processResult = EncodeWaveDataProcess(tempSourceFile);

                        WriteAdSectionToFile(processResult, wavFile);
 
                        return CallEncoderWithoutPadingZero(wavFile, PatchBase.HeadAudioSourceEncodeMode);
                    }

                    case MetaData.PatchBase.SourceWaveMode.Tail:
                    {
                        var processResult = EncodeWaveDataProcess(tempSourceFile);

                        WriteSrSectionToFile(processResult, wavFile);


                        return CallEncoderWithoutPadingZero(wavFile, PatchBase.TailAudioSourceEncodeMode);
                    }

                    default:
                        throw new ArgumentOutOfRangeException();
                }
            } finally {
                if (File.Exists(tempSourceFile)) {
                    File.Delete(tempSourceFile);
                }
                if (File.Exists(wavFile)) {
                    File.Delete(wavFile);
                }
            }
        }

        public override int EncodeSR(string targetFileName)
        {
            var wavFile = Path.ChangeExtension(targetFileName, "wav");
            var tempSourceFile = ExtractSourceWaveFile(targetFileName);

            // Remains 0 for HeadOnly; its source file is still extracted and deleted.
            int headSize = 0;
            try {
                switch (PatchBase.UsedWaveMode) {
                    case MetaData.PatchBase.SourceWaveMode.HeadTail:
                    case MetaData.PatchBase.SourceWaveMode.Tail:
                    {
                        var processResult = EncodeWaveDataProcess(tempSourceFile);

                        WriteSrSectionToFile(processResult, wavFile);

                        headSize = CallEncoderWithoutPadingZero(wavFile, PatchBase.TailAudioSourceEncodeMode);
                    }
                        break;

                    case MetaData.PatchBase.SourceWaveMode.HeadOnly: {
                        break;
                    }

                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            finally {
                if (File.Exists(wavFile))
                    File.Delete(wavFile);
                if (File.Exists(tempSourceFile))
                    File.Delete(tempSourceFile);
            }

            // Returned only after the finally block has removed both temporary files.
            return headSize;
        }

        private EncodeWaveDataProcessResult EncodeWaveDataProcess(string extractedSourceFile)
        {
            // The reader is closed even when processing throws. The result comes from its
            // WaveFormat and the samples SoundProcess holds.
            var inputWavFile = new IdbWaveFileReader(extractedSourceFile);
            var soundProcess = new SoundProcess(inputWavFile);
            try {
                soundProcess.WaveAmplitudeAdjustment(PatchBase.OriginalAmplitudePoints, PatchBase.DefaultOriginalAmplitudePoints);
                // For every section, the loop is resized to a multiple of four after amplitude
                // adjustment.
                soundProcess.ChangeLoopMultiple(PatchBase, NY7LimitedTimes);
            }
            finally{
                inputWavFile.Close();
            }

            var processResult = new EncodeWaveDataProcessResult(
                inputWavFile.WaveFormat, soundProcess.OutputShortData, soundProcess.ResampleInfo);

            return processResult;
        }

        private void WriteAdSectionToFile(EncodeWaveDataProcessResult processResult, string targetfileFullPath)
        {
            // After resampling, ResampleInfo supplies the loop start and a mono 16-bit format at
            // the new rate.
            var finalLoopStarter = PatchBase.LoopStart;
            var finalWaveFormat = processResult.WaveFormat;
            if (processResult.ResampleInfo.IsResample) {
                finalLoopStarter = processResult.ResampleInfo.NewLoopStart;
                finalWaveFormat = new WaveFormat(processResult.ResampleInfo.NewSampleRate, 1);
            }

            // The head is the span from sample 0 to the loop start.
            var headSectionData = SoundProcess.GetWaveSection(0, finalLoopStarter, processResult.OutShortData);

            // VALRATRA Limited
            if (System.Linq.Enumerable.Count(headSectionData) < NY7LimitedTimes)
            {
                // A head shorter than four samples gets zeros appended at its end, so one sample
                // gains three zeros. Longer heads keep their length even when it is not a multiple
                // of four.
                var temp = System.Linq.Enumerable.ToList(headSectionData);
                // The bound rereads the unchanged headSectionData, so it stays fixed while temp
                // grows.
                for (int i = 0; i < NY7LimitedTimes - System.Linq.Enumerable.Count(headSectionData); ++i)
                    temp.Add((short)0);

                headSectionData = temp.ToArray();
            }
            var beforeReverseResult = SoundProcess.Short2Byte(headSectionData);

            // Close finishes the wave file before the encoder opens it.
            var waveWriter = new WaveFileWriter(targetfileFullPath, finalWaveFormat);
            waveWriter.WriteData(beforeReverseResult, 0, beforeReverseResult.Length);
            waveWriter.Close();
        }


        private int CallEncoderWithoutPadingZero(string fileName, VoiceEncodingFactor encodeMode)
        {
            // Any mode other than Tone is encoded as B7.
            var dest = encodeMode == VoiceEncodingFactor.Tone ? VoiceEncodingFactor.Tone : VoiceEncodingFactor.B7;
            var conifg = new NY7MakeADSREncodingConfigure(fileName, dest, 1, true, false, noiseFilterEq: false);
            var encodingResult = VoiceEncodeManager.Encode(conifg) as EncodingResult;

            return encodingResult.SizeInWord;
        }

        private int CallEncoderWithPadingZeroInTheEnd(string fileName, VoiceEncodingFactor encodeMode)
        {
            // Same mode mapping, used for the full head-only wave.
            var dest = encodeMode == VoiceEncodingFactor.Tone ? VoiceEncodingFactor.Tone : VoiceEncodingFactor.B7;
            var conifg = new NY7EncodingConfigure(fileName, dest, 1, true, false, noiseFilterEq: false);
            var encodingResult = VoiceEncodeManager.Encode(conifg) as EncodingResult;

            return encodingResult.SizeInWord;
        }
    }
}
