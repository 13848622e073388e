/*
 * Encodes a patch's head (AD) and tail (SR) sample sections for NY6 and returns their encoded size
 * in words. Each Encode call extracts the source wave next to the target and runs it through
 * SoundProcess: amplitude adjustment, then a loop-length change to a multiple set by the tail
 * encoding mode. It then writes the needed section to a temporary .wav with NAudio and passes that
 * file to VoiceEncodeManager. Both temporary files are deleted in finally blocks after the encoder
 * has returned.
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
    internal class NY6MidiWaveEncoder : absMidiWaveEncoder
    {
        public NY6MidiWaveEncoder(MetaData.PatchBase patchBase, string idbFilePath) : base(patchBase, idbFilePath) { }

        public override int EncodeAD(string targetFileName)
        {
            // The .wav path is the target with its extension swapped. It is deleted afterwards, so
            // a target already ending in .wav would be removed.
            var wavFile = Path.ChangeExtension(targetFileName, "wav");
            var tempSourceFile = ExtractSourceWaveFile(targetFileName);

            try
            {
                // HeadOnly writes the whole wave and HeadTail the part before the loop. Tail
                // encodes its tail section here, with the tail encoding mode.
                switch (PatchBase.UsedWaveMode)
                {
                    case MetaData.PatchBase.SourceWaveMode.HeadOnly: {
                        var processResult = EncodeWaveDataProcess(tempSourceFile);

                        WriteFullWaveToFile(processResult, wavFile);

                        return InvokeV6XVoiceEncoder(wavFile, PatchBase.HeadAudioSourceEncodeMode);
                    }

                    case MetaData.PatchBase.SourceWaveMode.HeadTail: {
                        var processResult = EncodeWaveDataProcess(tempSourceFile);

                        WriteAdSectionToFile(processResult, wavFile);

                        return InvokeV6XVoiceEncoder(wavFile, PatchBase.HeadAudioSourceEncodeMode);
                    }

                    case MetaData.PatchBase.SourceWaveMode.Tail: {
                        var processResult = EncodeWaveDataProcess(tempSourceFile);

                        WriteSrSectionToFile(processResult, wavFile);


                        return InvokeV6XVoiceEncoder(wavFile, PatchBase.TailAudioSourceEncodeMode);
                    }

                    // Any wave mode outside the three handled ones throws.
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            } finally {
                if (File.Exists(tempSourceFile))
                    File.Delete(tempSourceFile);
                if (File.Exists(wavFile))
                    File.Delete(wavFile);
            }
        }

        public override int EncodeSR(string targetFileName)
        {
            var wavFile = Path.ChangeExtension(targetFileName, "wav");
            var tempSourceFile = ExtractSourceWaveFile(targetFileName);

            // Stays 0 for HeadOnly, which has no tail; the source is still extracted and then
            // deleted.
            int headSize = 0;
            try
            {
                switch (PatchBase.UsedWaveMode) {
                    case MetaData.PatchBase.SourceWaveMode.HeadTail:
                    case MetaData.PatchBase.SourceWaveMode.Tail:
                    {
                        var processResult = EncodeWaveDataProcess(tempSourceFile);

                        WriteSrSectionToFile(processResult, wavFile);

                        headSize = InvokeV6XVoiceEncoder(wavFile, PatchBase.TailAudioSourceEncodeMode);
                    }
                        break;

                    case MetaData.PatchBase.SourceWaveMode.HeadOnly: {
                        break;
                    }

                    default:
                        throw new ArgumentOutOfRangeException();
                }
                return headSize;
            } finally {
                if (File.Exists(wavFile))
                    File.Delete(wavFile);
                if (File.Exists(tempSourceFile))
                    File.Delete(tempSourceFile);
            }
        }

        private EncodeWaveDataProcessResult EncodeWaveDataProcess(string extractedSourceFile)
        {
            // The reader is closed even if processing throws. The result is then built from its
            // WaveFormat and the samples SoundProcess produced.
            var inputWavFile = new IdbWaveFileReader(extractedSourceFile);
            var soundProcess = new SoundProcess(inputWavFile);
            try {
                // Amplitude is adjusted before the loop is resized, so the resize works on the
                // adjusted samples.
                soundProcess.WaveAmplitudeAdjustment(PatchBase.OriginalAmplitudePoints, PatchBase.DefaultOriginalAmplitudePoints);
                // The loop multiple comes from the tail mode for every section, including the
                // head.
                soundProcess.ChangeLoopMultiple(PatchBase, LimitedMultiple(PatchBase.TailAudioSourceEncodeMode));
            } finally {
                inputWavFile.Close();
            }

            var processResult = new EncodeWaveDataProcessResult(
                            inputWavFile.WaveFormat, soundProcess.OutputShortData, soundProcess.ResampleInfo);

            return processResult;
        }

        private void WriteAdSectionToFile(EncodeWaveDataProcessResult processResult, string targetfileFullPath)
        {
            // After resampling, the loop start and rate come from ResampleInfo and the output is
            // mono 16-bit at the new rate. Otherwise the source format and loop start are used.
            var finalLoopStarter = PatchBase.LoopStart;
            var finalWaveFormat = processResult.WaveFormat;
            if (processResult.ResampleInfo.IsResample) {
                finalLoopStarter = processResult.ResampleInfo.NewLoopStart;
                finalWaveFormat = new WaveFormat(processResult.ResampleInfo.NewSampleRate, 1);
            }

            // The head is the span from sample 0 to the loop start.
            var headSectionData = SoundProcess.GetWaveSection(0, finalLoopStarter, processResult.OutShortData);

            // NY6 Limited
            var limitedTimes = LimitedMultiple(PatchBase.HeadAudioSourceEncodeMode);
            byte[] beforeReverseResult;

            // 以零點而非信號最小值當作起始點
            var offset = headSectionData.Length % limitedTimes;
            // Zeros are placed in front until the head length is a multiple of the head mode's
            // multiple. With B6 (5), a 1003-sample head gets 2 zeros, giving 1005.
            if(offset != 0){

                var finalData = new System.Collections.Generic.List<short>();
                for (int j = 0; j < limitedTimes - offset; ++j)
                    finalData.Add(0);
                finalData.AddRange(System.Linq.Enumerable.ToList(headSectionData));

                beforeReverseResult = SoundProcess.Short2Byte(finalData.ToArray());
            }
            else {
                beforeReverseResult = SoundProcess.Short2Byte(headSectionData);
            }

            // Close finishes the wave file before the encoder reads it.
            var waveWriter = new WaveFileWriter(targetfileFullPath, finalWaveFormat);
            waveWriter.WriteData(beforeReverseResult, 0, beforeReverseResult.Length);
            waveWriter.Close();
        }

        private int InvokeV6XVoiceEncoder(string fileName, VoiceEncodingFactor encodeMode)
        {
            encodeMode = VoiceEncodingFactor.Tone;
            var conifg = new NY6EncodingConfigure(fileName, encodeMode, true, noiseFilterEq: false);
            var result = VoiceEncodeManager.Encode(conifg) as EncodingResult;

            // The word count returned here becomes the caller's ROM size.
            return result.SizeInWord;
        }

        /// <summary>
        /// Tone gives 1, B6 gives 5, B6Low gives 2 and any other mode 1, the same multiples
        /// PatchContent.GetNY6ResampleRate uses.
        /// </summary>
        private static int LimitedMultiple(VoiceEncodingFactor encodeMode)
        {
            int limitedTimes = 1;

            switch (encodeMode) {
                case VoiceEncodingFactor.Tone:
                    limitedTimes = 1;
                    break;
                case VoiceEncodingFactor.B6:
                    limitedTimes = 5;
                    break;
                case VoiceEncodingFactor.B6Low:
                    limitedTimes = 2;
                    break;
            }

            return limitedTimes;
        }
    }
}
