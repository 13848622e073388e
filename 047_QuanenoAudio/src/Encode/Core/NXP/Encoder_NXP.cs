/*
 * Turns raw 16-bit audio samples into a headered byte list for one of three codecs (ADPCM,
 * sub-band G7221_Encode and CELP) by running an external encoder program. Each Encode_ method
 * resamples where the codec needs a target rate, rounds the sample count up to whole frames, and
 * fills an NXPVoiceEncodeConfig with frame sizes and totals. RunVoiceEncode writes the config, the
 * program and the zero-padded samples into a temporary directory and runs the program. It then
 * puts a header built from the config in front of the program's output, or returns an empty list
 * on any exception.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Quaneno.Audio.Encode.NXP;
using Quaneno.Audio.Encode.Util;
using Quaneno.Audio.Properties;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Audio.Encode.Core.NXP
{
    internal class Encoder_NXP
    {
        /// <summary>
        /// Encodes ADPCM at 4 or 5 bits per sample at the source's own rate, with no resampling. A
        /// factor missing from Constants.MaxFrameSize, such as SourceRate0_20000, makes the
        /// dictionary indexer throw.
        /// </summary>
        internal List<byte> Encode_VNX(Quaneno.Audio.Core.IRawAudioSource rawAudioSource, SmapleBitType smapleBit, VoiceEncodingFactor factor, bool noiseFilter)
        {
            int nFrameSize = Quaneno.Audio.Encode.NXP.Constants.MaxFrameSize[smapleBit][factor];
            // Bytes per encoded frame are bits times frame samples over eight, plus one. For Bit4
            // at SourceRate0_10400 that is 4*64/8+1 = 33.
            short decodeInSize = (short)(this.SmapleBitConvert(smapleBit) * nFrameSize / 8 + 1);
            int sampleCount = rawAudioSource.Format.SampleCount;
            // Rounds up to whole frames. With 64-sample frames, 1000 samples make 16 frames, so
            // fileSize is 16*33 = 528. The next line then sets sampleCount to 16*64 = 1024, the
            // count RunVoiceEncode pads the input to with zeros.
            int fileSize = sampleCount % nFrameSize != 0 ? (sampleCount / nFrameSize + 1) * (int)decodeInSize : sampleCount / nFrameSize * (int)decodeInSize;
            sampleCount = fileSize / (int)decodeInSize * nFrameSize;
            NXPVoiceEncodeConfig config = new NXPVoiceEncodeConfig()
            {
                Function = EncodeFunctionType.ADPCM_Encode,
                AdpcmSampleCount = sampleCount,
                ADPCMBitMode = smapleBit,
                ADPCMFrameSize = nFrameSize,
                DecodeOutSize = (short)nFrameSize,
                DecodeInSize = decodeInSize,
                FileType = rawAudioSource.FileType,
                SampleRate = (ushort)rawAudioSource.Format.SamplesPerSecond,
                SampleCount = rawAudioSource.Format.SampleCount,
                FileSize = fileSize,
                NoiseFilter = noiseFilter
            };
            return this.RunVoiceEncode(config, rawAudioSource.SampleDatas);
        }

        /// <summary>
        /// Picks a bandwidth in steps of one thirty-second of the target rate. The step count is
        /// the base bit rate over two steps, rounded to even on a tie by Math.Round. The result is
        /// capped at half the source rate and, when at most 16 steps are used, at half the target
        /// rate. For example, a target of 16000 gives 500-Hz steps, and a base bit rate of 14400
        /// gives round(14.4) = 14 steps, so 7000.
        /// </summary>
        private static long GetSubBandBandwidthValue(VoiceEncodingFactor factor, int sampleRate)
        {
            int targetSampleRate = Quaneno.Audio.Encode.Util.Rule.GetTargetSampleRate(VoiceEncodingAlgorithm.Subband_NXP, sampleRate);
            double bandwidthStep = (double)targetSampleRate / 32.0;
            int stepCount = (int)Math.Round((double)Quaneno.Audio.Encode.Util.Rule.GetBaseBitRateValue(VoiceEncodingAlgorithm.Subband_NXP, factor) / (2.0 * bandwidthStep), 0);
            long bandwidth = (long)(bandwidthStep * (double)stepCount);
            if (bandwidth > (long)(sampleRate / 2))
                bandwidth = (long)(sampleRate / 2);
            int halfTargetRate = targetSampleRate / 2;
            if (stepCount <= 16 && (long)halfTargetRate < bandwidth)
                bandwidth = (long)halfTargetRate;
            return bandwidth ;
        }

        /// <summary>
        /// Encodes sub-band audio after resampling to the rate Rule picks, using 320-sample frames
        /// whose byte size comes from the bit rate at 50 frames per second. The bandwidth is worked
        /// out from the source rate before resampling.
        /// </summary>
        internal List<byte> Encode_Subband(Quaneno.Audio.Core.IRawAudioSource rawAudioSource, VoiceEncodingFactor factor, bool noiseFilter)
        {
            int nDstBitRate = Quaneno.Audio.Encode.NXP.Constants.SubbandBitRate[factor];
            short bandwidth = (short)Encoder_NXP.GetSubBandBandwidthValue(factor, rawAudioSource.Format.SamplesPerSecond);
            int frameSamples = 320;
            // SourceRate0_16000 gives 16000/50/8 = 40 bytes per frame, and SourceRate0_7200 gives
            // 18.
            short frameBytes = (short)(nDstBitRate / 50 / 8);
            short[] sampleDatas = rawAudioSource.SampleDatas;
            int targetSampleRate = Quaneno.Audio.Encode.Util.Rule.GetTargetSampleRate(VoiceEncodingAlgorithm.Subband_NXP, rawAudioSource.Format.SamplesPerSecond);
            if (rawAudioSource.Format.SamplesPerSecond != targetSampleRate)
                sampleDatas = Quaneno.Audio.Encode.Util.Algorithm.ReSampleRate(rawAudioSource.SampleDatas, rawAudioSource.Format.SamplesPerSecond, targetSampleRate);
            int length = sampleDatas.Length;
            int encodedSize = length % frameSamples != 0 ? (length / frameSamples + 1) * (int)frameBytes : length / frameSamples * (int)frameBytes;
            // Adds one frame beyond the rounded-up count. With 40-byte frames, 1000 samples round
            // up to 4 frames (160 bytes), so fileSize is 200 and G7721_Samples is 200/40*320 =
            // 1600.
            int fileSize = encodedSize + (int)frameBytes;
            int g7721Samples = fileSize / (int)frameBytes * frameSamples;
            NXPVoiceEncodeConfig config = new NXPVoiceEncodeConfig()
            {
                Function = EncodeFunctionType.G7221_Encode,
                DecodeOutSize = (short)frameSamples,
                DecodeInSize = frameBytes,
                G7721_BandWidth = bandwidth,
                G7721_BitRate = nDstBitRate,
                G7721_Samples = g7721Samples,
                SampleRate = (ushort)targetSampleRate,
                SampleCount = sampleDatas.Length,
                FileSize = fileSize,
                NoiseFilter = noiseFilter
            };
            return this.RunVoiceEncode(config, sampleDatas);
        }

        /// <summary>
        /// Encodes CELP after resampling to Rule's target rate, using fixed frames of 160 samples
        /// packed into 12 bytes.
        /// </summary>
        internal List<byte> Encode_Celp(Quaneno.Audio.Core.IRawAudioSource rawAudioSource, bool noiseFilter)
        {
            short[] source = rawAudioSource.SampleDatas;
            int targetSampleRate = Quaneno.Audio.Encode.Util.Rule.GetTargetSampleRate(VoiceEncodingAlgorithm.Celp_NXP, rawAudioSource.Format.SamplesPerSecond);
            if (rawAudioSource.Format.SamplesPerSecond != targetSampleRate)
                source = Quaneno.Audio.Encode.Util.Algorithm.ReSampleRate(rawAudioSource.SampleDatas, rawAudioSource.Format.SamplesPerSecond, targetSampleRate);
            int length = source.Length;
            int fileSize = length % 160 != 0 ? (length / 160 + 1) * 12 : length / 160 * 12;
            // Adds a frame when fewer than 89 padding samples would follow the audio. 1000 samples
            // round up to 1120 (120 spare) and stay there. 1100 samples leave only 20 spare, so
            // they grow to 8 frames, 96 bytes and 1280 samples. An exact multiple such as 960
            // always gains a frame.
            if ((long)(fileSize / 12 * 160) - (long)source.Length < 89L)
                fileSize += 12;
            int nCelpSamples = fileSize / 12 * 160;
            NXPVoiceEncodeConfig config = new NXPVoiceEncodeConfig()
            {
                Function = EncodeFunctionType.Celp_Encode,
                Celp_Samples = nCelpSamples,
                DecodeOutSize = (short)160,
                DecodeInSize = (short)12,
                FileType = rawAudioSource.FileType,
                SampleRate = (ushort)targetSampleRate,
                SampleCount = source.Length,
                FileSize = fileSize,
                NoiseFilter = noiseFilter
            };
            return this.RunVoiceEncode(config, source);
        }

        /// <summary>
        /// The config file, program and input file are each closed by their using block before the
        /// process starts, so the encoder sees complete files. The finally block deletes the whole
        /// directory however the method ends.
        /// </summary>
        private List<byte> RunVoiceEncode(NXPVoiceEncodeConfig config, IEnumerable<short> datas)
        {
            string path = string.Empty;
            BinaryWriter binaryWriter = (BinaryWriter)null;
            BinaryReader binaryReader = (BinaryReader)null;
            Process process = (Process)null;
            try
            {
                path = TempFileManager.GetTempDirectory();
                Directory.CreateDirectory(path);
                string configPath = TempFileManager.RequestDirectoryTempFilePath(path, "config");
                using (binaryWriter = new BinaryWriter((Stream)new FileStream(configPath, FileMode.Create, FileAccess.Write)))
                    binaryWriter.Write(config.GenerateVoiceEncodeConfigData);
                string encoderPath = TempFileManager.RequestDirectoryTempFilePath(path, "exe");
                using (binaryWriter = new BinaryWriter((Stream)new FileStream(encoderPath, FileMode.Create, FileAccess.Write)))
                    binaryWriter.Write(Resources.NxpAudioLib);
                string inputPath = TempFileManager.RequestDirectoryTempFilePath(path, "hex");
                using (binaryWriter = new BinaryWriter((Stream)new FileStream(inputPath, FileMode.Create, FileAccess.Write)))
                {
                    // Samples are written as little-endian 16-bit values, so the padding loops
                    // compare the stream length with twice the wanted sample count.
                    foreach (short sample in datas)
                        binaryWriter.Write(sample);
                    switch (config.Function)
                    {
                        case EncodeFunctionType.G7221_Encode:
                            while (binaryWriter.BaseStream.Length < config.G7721_Samples * 2)
                                binaryWriter.Write((short)0);
                            break;
                        case EncodeFunctionType.Celp_Encode:
                            while (binaryWriter.BaseStream.Length < config.Celp_Samples * 2)
                                binaryWriter.Write((short)0);
                            break;
                        default:
                            while (binaryWriter.BaseStream.Length < config.AdpcmSampleCount * 2)
                                binaryWriter.Write((short)0);
                            break;
                    }
                }
                string outputPath = TempFileManager.RequestDirectoryTempFilePath(path, "hex");
                process = new Process()
                {
                    StartInfo = {
            Arguments = string.Format("\"{0}\" \"{1}\" \"{2}\"", (object) configPath, (object) inputPath, (object) outputPath),
            FileName = encoderPath,
            CreateNoWindow = true,
            UseShellExecute = false
          }
                };
                process.Start();
                process.WaitForExit();
                process.Close();
                switch (config.Function)
                {
                    // The sub-band output begins with a six-byte preamble: a two-byte value, then
                    // DecodeInSize and DecodeOutSize as 16-bit values. These replace the values
                    // Encode_Subband set, so the header has to be generated only after these
                    // reads.
                    case EncodeFunctionType.G7221_Encode:
                        List<byte> subbandOutput;
                        using (binaryReader = new BinaryReader((Stream)new FileStream(outputPath, FileMode.Open, FileAccess.Read)))
                        {
                            byte lowByte = binaryReader.ReadByte();
                            byte highByte = binaryReader.ReadByte();
                            // Joins the two bytes little-endian and sets bit 15. Bytes 0x40 and
                            // 0x01 give 0x8140, which is -32448 as a short.
                            config.BitPeFrame = (short)((int)lowByte | (int)highByte << 8 | 32768);
                            config.DecodeInSize = binaryReader.ReadInt16();
                            config.DecodeOutSize = binaryReader.ReadInt16();
                            // FileSize becomes the byte count left after the preamble, which is
                            // exactly what gets copied after the header.
                            config.FileSize = (int)(binaryReader.BaseStream.Length - binaryReader.BaseStream.Position);
                            subbandOutput = config.GenerateVoiceHeaderConfigData.ToList<byte>();
                            if (config.HeaderSize - subbandOutput.Count > 0)
                                subbandOutput.AddRange((IEnumerable<byte>)new byte[config.HeaderSize - subbandOutput.Count]);
                            byte[] buffer = new byte[binaryReader.BaseStream.Length - binaryReader.BaseStream.Position];
                            binaryReader.Read(buffer, 0, buffer.Length);
                            subbandOutput.AddRange((IEnumerable<byte>)buffer);
                        }
                        return subbandOutput;
                    // For ADPCM and CELP, the header comes from the config as the Encode_ methods
                    // set it, and the whole output file follows, zero-filled up to HeaderSize
                    // first.
                    default:
                        List<byte> output = config.GenerateVoiceHeaderConfigData.ToList<byte>();
                        if (config.HeaderSize - output.Count > 0)
                            output.AddRange((IEnumerable<byte>)new byte[config.HeaderSize - output.Count]);
                        using (binaryReader = new BinaryReader((Stream)new FileStream(outputPath, FileMode.Open, FileAccess.Read)))
                        {
                            byte[] buffer = new byte[binaryReader.BaseStream.Length];
                            binaryReader.Read(buffer, 0, buffer.Length);
                            output.AddRange((IEnumerable<byte>)buffer);
                        }
                        return output;
                }
            }
            catch
            {
                if (binaryWriter != null)
                    binaryWriter.Close();
                if (binaryReader != null)
                    binaryReader.Close();
                if (process != null)
                    process.Close();
                return new List<byte>();
            }
            finally
            {
                try
                {
                    // Removes the config, program, input and output files together. A delete
                    // failure is ignored, so it cannot replace the result.
                    if (Directory.Exists(path))
                        Directory.Delete(path, true);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Gives bits per ADPCM sample. Any type other than Bit4 or Bit5 maps to 4, but Encode_VNX
        /// has already looked that type up in Constants.MaxFrameSize, which holds only Bit4 and
        /// Bit5.
        /// </summary>
        private short SmapleBitConvert(SmapleBitType smapleBit)
        {
            switch (smapleBit)
            {
                case SmapleBitType.Bit4:
                    return 4;
                case SmapleBitType.Bit5:
                    return 5;
                default:
                    return 4;
            }
        }
    }
}
