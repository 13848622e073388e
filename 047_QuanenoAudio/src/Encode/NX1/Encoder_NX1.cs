/*
 * Turns 16-bit sample arrays into NX1 voice data using one of several encoding functions. The
 * 8-bit and 16-bit path of Encode_VNX builds its header and payload in-process. Every other entry
 * point fills an NX1VoiceEncodeConfig, may resample, and may build Qio data through
 * GenerateQioSignal, which always runs before encoding starts. It then hands everything to
 * RunVoiceEncode. RunVoiceEncode passes the config, samples and Qio offsets to an external
 * executable through named memory-mapped files and semaphores, waits for it, reads the encoded
 * bytes back, and puts the header in front. Each path returns encoded data, the detached header
 * bytes when hasHeader is false, the Qio bytes, and a silence flag, and reports progress through
 * nested RangeProgressHandler ranges.
 */
using Quaneno.Audio.Encode.Util;
using Quaneno.Audio.Utils;
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace Quaneno.Audio.Encode.NX1 {
    
    
    /// <summary>
    /// Holds no fields, so calls share no state apart from the named system objects that
    /// RunVoiceEncode creates for each run under fresh random names.
    /// </summary>
    internal class Encoder_NX1 {
        
        /// <param name="source">原始音频数据</param>
        /// <returns>{item1:编码结果数据}.{item2:参数数据}.{item3:Qio数据}</returns>
        internal Tuple<List<byte>, byte[], byte[], bool> Encode_VNX(EncodeAudioSource source, SampleBitType sampleBit, VoiceEncodingFactor factor, bool noiseFilter, bool hasHeader, int alignment, bool hasQio, bool fillChannel, List<int> ioUsedChannel, bool hasSilence, IProgressHandler handler, CancellationToken cancellationToken) {

            // VNX编码算法参数设置类
            NX1VoiceEncodeConfig configure;

            // 当样本位数为8或16bit时，无需经过VNX编码，只要通过文件头重构，添加音频数据即可
            if (new[] {
                SampleBitType.Bit8,
                SampleBitType.Bit16
            }.Any((SampleBitType bit) => {
                // Only Bit8 and Bit16 take the in-process branch; every other SampleBitType falls
                // through to the ADPCM configuration below and goes through the external encoder.
                return bit == sampleBit;
            })) {

                // 计算每个样本的字节大小
                int sampleBitNumber = sampleBit == SampleBitType.Bit16 ? 2 : 1;

                // 参数长度记录
                byte[] configurationBytes = new byte[0];

                // 配置音频处理工具
                configure = new NX1VoiceEncodeConfig(cancellationToken) {
                    Function = EncodeFunctionType.PCM_Encode,              // 指定为PCM格式(设定)===>>> 文件类型只有8、16两种
                    FileType = source.FileType,                            // 8bit or 16bit
                    Decode_Output_Size = 40,                               // 解码输出大小
                    Decode_Input_Size = 80,                                // 解码输入大小
                    SampleRate = source.Format.SamplesPerSecond,           // 重采样率，0-46875 Hz
                    PlaySpeed = (ushort)source.Format.SamplesPerSecond,    // 播放速度，采样率单位为赫兹，由于历史问题，依据笼统的方式定义播放速度，实际指定采样率，0x2EE-0x2EE0Hz
                    SampleCount = source.SampleDatas.Length,               // 样本数
                    FileSize = source.SampleDatas.Length * sampleBitNumber + (source.SampleDatas.Length * sampleBitNumber % alignment == 0 ? 0 : alignment - source.SampleDatas.Length * sampleBitNumber % alignment), // 文件大小
                    NoiseFilter = noiseFilter,                             // 噪音过滤
                    HasSilence = false
                };

                // 获得字节数组
                List<byte> result = configure.GenerateVoiceHeaderConfigData.ToList();

                #region 参数位

                // 是否缺省
                if (configure.HeaderSize - result.Count > 0) {
                    // Pads the generated header with zero bytes up to HeaderSize; a header already
                    // at or above HeaderSize is left as it is.
                    result.AddRange(new byte[configure.HeaderSize - result.Count]);
                }

                // 是否从通信头开始
                if (!hasHeader) {
                    // Without a header, the padded header is moved into configurationBytes and the
                    // returned data list restarts empty, so it carries only sample bytes and
                    // alignment padding.
                    configurationBytes = result.ToArray();
                    result = new List<byte>();
                }

                #endregion

                #region 数据位

                // 反序列化声音数据
                byte[] sourceDatas = new byte[source.SampleDatas.Length * sampleBitNumber];
                // For 16-bit output the short array is copied byte for byte, so each sample keeps
                // the platform's byte order and takes two bytes.
                if (sampleBit == SampleBitType.Bit16) {
                    Buffer.BlockCopy(source.SampleDatas, 0, sourceDatas, 0, sourceDatas.Length);
                } else {

                    // 16bit的短整型，只取高byte
                    for (int i = 0; i < source.SampleDatas.Length; i++) {
                        // On a little-endian platform, index 1 of BitConverter.GetBytes is the
                        // high byte, so 0x1234 becomes 0x12 and -1 (0xFFFF) becomes 0xFF; the low
                        // byte is dropped.
                        sourceDatas[i] = BitConverter.GetBytes(source.SampleDatas[i])[1];
                    }
                }

                // 添加至原数据队尾
                result.AddRange(sourceDatas);

                // 是否对齐
                if (source.SampleDatas.Length * sampleBitNumber % alignment != 0) {
                    // Pads the payload to a multiple of alignment, matching the FileSize set
                    // above: 1001 samples at 16 bit give 2002 bytes, and with alignment 4 the
                    // remainder is 2, so 2 zero bytes make 2004. The alignment must be non-zero,
                    // because the modulo already runs in the FileSize initializer.
                    result.AddRange(new byte[alignment - source.SampleDatas.Length * sampleBitNumber % alignment]);
                }

                #endregion

                // This path never produces Qio data, whatever hasQio says. It returns an empty
                // third item and the false silence flag set in the configuration.
                return Tuple.Create(result, configurationBytes, new byte[0], configure.HasSilence);

            }

            // ADPCM格式编码
            int frameSize = Constants.MaxFrameSize[sampleBit][factor];
            // The input size is the bits per sample times the frame size in bytes, plus one. With
            // frameSize 256, Bit4 gives 4*256/8+1 = 129 and Bit5 gives 5*256/8+1 = 161.
            short decodeInputSize = (short)((int)this.SmapleBitConvert(sampleBit) * frameSize / 8 + 1);

            // 配置音频处理工具
            configure = new NX1VoiceEncodeConfig(cancellationToken) {
                Function = EncodeFunctionType.ADPCM_Encode,                  // 指定为ADPCM格式(设定)===>>> 不能进行音频通信
                AdpcmSampleCount = source.Format.SampleCount,                // ADPCM压缩后的样本数
                ADPCMBitMode = sampleBit,                                    // 比特/sample(bps)，2-5bps
                ADPCMFrameSize = frameSize,                                  // ADPCM帧大小（指定或自动计算）
                Decode_Output_Size = (short)frameSize,                       // 解码输出大小
                Decode_Input_Size = decodeInputSize,                         // 解码输入大小
                FileType = source.FileType,                                  // 2_(16bit -> 4bit)_ADPCM
                SampleRate = source.Format.SamplesPerSecond,                 // 重采样率，0-46875 Hz
                PlaySpeed = (ushort)source.Format.SamplesPerSecond,          // 播放速度，采样率单位为赫兹，由于历史问题，依据笼统的方式定义播放速度，实际指定采样率，0x2EE-0x2EE0Hz
                SampleCount = source.Format.SampleCount,                    // 样本数
                NoiseFilter = noiseFilter,                                   // 噪音过滤
                HasSilence = hasSilence
            };

            // 开始音频编码
            return RunVoiceEncode(configure,
                                       source.SampleDatas,
                                       hasHeader,
                                       GenerateQioSignal(source,
                                                         source.SampleDatas.Length,
                                                         source.Format.SamplesPerSecond,
                                                         source.Format.SamplesPerSecond,
                                                         hasQio,
                                                         fillChannel,
                                                         ioUsedChannel,
                                                         frameSize,
                                                         new RangeProgressHandler(handler, 0, 20),
                                                         cancellationToken),
                                       new RangeProgressHandler(handler, hasQio ? 20 : 0, 100));
        }

        /// <summary>
        /// Follows the same steps as the ADPCM branch of Encode_VNX, but with
        /// EncodeFunctionType.ADM_Encode and no in-process 8/16-bit shortcut.
        /// </summary>
        internal Tuple<List<byte>, byte[], byte[], bool> Encode_ADM(EncodeAudioSource source, SampleBitType sampleBit, VoiceEncodingFactor factor, bool noiseFilter, bool hasHeader, int alignment, bool hasQio, bool fillChannel, List<int> ioUsedChannel, bool hasSilence, IProgressHandler handler, CancellationToken cancellationToken) {

            // Looks up the frame size by bit mode and factor. Both keys must have an entry in
            // Constants.MaxFrameSize.
            int frameSize = Constants.MaxFrameSize[sampleBit][factor];
            // SmapleBitConvert maps Bit5 to 5 and every other mode to 4, so with frameSize 256
            // this is 129 bytes for most modes.
            short decodeInputSize = (short)((int)this.SmapleBitConvert(sampleBit) * frameSize / 8 + 1);

            // 配置音频处理工具
            NX1VoiceEncodeConfig configure = new NX1VoiceEncodeConfig(cancellationToken) {
                Function = EncodeFunctionType.ADM_Encode,                  // 指定为ADM格式(设定)===>>> 不能进行音频通信
                AdpcmSampleCount = source.Format.SampleCount,                // ADPCM压缩后的样本数
                ADPCMBitMode = sampleBit,                                    // 比特/sample(bps)，2-5bps
                ADPCMFrameSize = frameSize,                                  // ADPCM帧大小（指定或自动计算）
                Decode_Output_Size = (short)frameSize,                       // 解码输出大小
                Decode_Input_Size = decodeInputSize,                         // 解码输入大小
                FileType = source.FileType,                                  // 2_(16bit -> 4bit)_ADPCM
                SampleRate = source.Format.SamplesPerSecond,                 // 重采样率，0-46875 Hz
                PlaySpeed = (ushort)source.Format.SamplesPerSecond,          // 播放速度，采样率单位为赫兹，由于历史问题，依据笼统的方式定义播放速度，实际指定采样率，0x2EE-0x2EE0Hz
                SampleCount = source.Format.SampleCount,                    // 样本数
                NoiseFilter = noiseFilter,                                   // 噪音过滤
                HasSilence = hasSilence
            };

            // 开始音频编码
            Tuple<List<byte>, byte[], byte[], bool> result = RunVoiceEncode(
                configure,
                source.SampleDatas,
                hasHeader,
                GenerateQioSignal(source,
                                  source.SampleDatas.Length,
                                  source.Format.SamplesPerSecond,
                                  source.Format.SamplesPerSecond,
                                  hasQio,
                                  fillChannel,
                                  ioUsedChannel,
                                  frameSize,
                                  new RangeProgressHandler(handler, 0, 20),
                                  cancellationToken),
                new RangeProgressHandler(handler, hasQio ? 20 : 0, 100));

            // The Qio argument was evaluated before RunVoiceEncode ran, so Qio generation reports
            // into 0–20. Encoding then reports into 20–100 with Qio, or into 0–100 without it.
            return result;

        }

        /// <summary>
        /// Verifies the settings, resamples to twice the target bandwidth, sizes the output in
        /// frames of 320 samples, overrides the bandwidth for one factor, then builds Qio data and
        /// runs the external encoder.
        /// </summary>
        internal Tuple<List<byte>, byte[], byte[], bool> Encode_Subband(EncodeAudioSource source, VoiceEncodingFactor factor, bool noiseFilter, bool hasHeader, VoiceEncodingBandwidth targetBandwidth, bool hasQio, bool fillChannel, List<int> ioUsedChannel, bool loop, bool hasSilence, IProgressHandler handler, CancellationToken cancellationToken) {

            // Item1 of the verification result decides whether encoding happens at all; the two
            // other items are not used here.
            Tuple<bool, bool, bool> verify = Quaneno.Audio.Encode.Util.Rule.VerifySubbandSetting(source.Format.SamplesPerSecond, targetBandwidth, factor);

            // When verification fails, nothing is resampled or encoded. The caller gets empty
            // collections and its own hasSilence value back.
            if (!verify.Item1) {
                return Tuple.Create(new List<byte>(), new byte[] { }, new byte[] { }, hasSilence);
            }

            // 获取比特率
            int bitRate = Quaneno.Audio.Encode.Util.Rule.GetBitRateValue(VoiceEncodingAlgorithm.G7221, factor);

            // 设置带宽
            Int16 bandwidth = (Int16)Quaneno.Audio.Encode.Util.Rule.COLLENCTION_BANDWIDTH.GetBandwidthValue(targetBandwidth);

            // 一帧的大小
            Int16 frameSize = (Int16)(bitRate / 50 / 8);

            // Marks where the next progress range starts: resampling takes 30 points when it runs,
            // Qio takes 10 when present, and encoding takes the rest up to 100.
            int processValue = 0;

            // 获得音频数据
            short[] samples = source.SampleDatas;

            // 获得目标采样率
            int sampleRate = bandwidth * 2;

            // 判断采样频率是否一致，不一致则重采样
            if (source.Format.SamplesPerSecond != sampleRate) {

                // The range is captured before processValue moves, so the resampler reports into
                // 0–30 and later stages start at 30.
                RangeProgressHandler iProgressHandler = new RangeProgressHandler(handler, processValue, processValue + 30);
                processValue = processValue + 30;

                // 重新采样，获得目标样本
                AlgorithmConfigure algorithmConfigure = new AlgorithmConfigure(cancellationToken);
                // Forwards each resampler percentage into the 0–30 range of the caller's handler.
                algorithmConfigure.ProgressChange += (object progress, ProgressChangedEventArgs state) => {
                    iProgressHandler.ProgressChange(state.ProgressPercentage);
                };
                // From here on, samples refers to the resampled data; source.SampleDatas is still
                // handed to GenerateQioSignal together with both rates.
                samples = Quaneno.Audio.Encode.Util.Algorithm.ReSampleRate(source.SampleDatas,
                                                                           source.Format.SamplesPerSecond,
                                                                           sampleRate,
                                                                           algorithmConfigure);
            }

            // 判断是否进行了取消操作，是则不进行下一步
            if (cancellationToken.IsCancellationRequested) {
                // Cancellation after resampling throws before any memory-mapped file or child
                // process exists, so nothing needs cleaning up yet.
                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
            }

            // 根据编码要求的帧头大小，计算扩容后的数据大小
            // 一帧数据为320样本
            int sampleLength = samples.Length;
            // Rounds up to whole 320-sample frames. With frameSize 60, 16000 samples give 50
            // frames = 3000 bytes and 16001 give 51 frames = 3060; the line below then adds one
            // more frame (3060 and 3120).
            int fileSize = sampleLength % 320 != 0 ?
            ((sampleLength / 320 + 1) * frameSize) :
            (sampleLength / 320 * frameSize);

            // 修正数据大小，在进行NYQ格式数据对齐的时候，会出现丢失数据的情况
            fileSize += frameSize;

            // 特殊因子解码器需要设置的值
            var spealEncoders = new Dictionary<VoiceEncodingFactor, Int32> {
                { VoiceEncodingFactor.SUBBAND2552000BPS, 3500 }
            };

            // 对编码带宽进行修正
            bandwidth = (short)(spealEncoders.ContainsKey(factor) ? spealEncoders[factor] : bandwidth);

            // 配置音频处理工具
            NX1VoiceEncodeConfig configure = new NX1VoiceEncodeConfig(cancellationToken) {
                Function = samples.Length <= 320 ? EncodeFunctionType.Subband_Encode_Short : (loop ? EncodeFunctionType.Subband_Encode_Loop : EncodeFunctionType.Subband_Encode),
                Decode_Output_Size = 320,                           // 解码输出大小
                Decode_Input_Size = frameSize,                      // 解码输入大小
                EncodeBandWidth = bandwidth,                        // 设置编码带宽
                PlayBandWidth = (UInt16)bandwidth,                  // 播放速度，采样率单位为赫兹，由于历史问题，依据笼统的方式定义播放速度，实际指定采样率，0x2EE-0x2EE0Hz
                G7721_BitRate = bitRate,                            // 比特率
                G7721_Samples = samples.Length,                     // 样本数
                SampleRate = sampleRate,                            // 重采样率，0-46875 Hz
                PlaySpeed = (UInt16)sampleRate,                     // 播放速度，采样率单位为赫兹，由于历史问题，依据笼统的方式定义播放速度，实际指定采样率，0x2EE-0x2EE0Hz
                SampleCount = samples.Length,                       // 样本数
                FileSize = fileSize,                                // 文件大小
                NoiseFilter = noiseFilter,                          // 噪音过滤
                HasSilence = hasSilence
            };

            // 计算Qio数据
            var qio = GenerateQioSignal(source,
                                        samples.Length,
                                        source.Format.SamplesPerSecond,
                                        sampleRate,
                                        hasQio,
                                        fillChannel,
                                        ioUsedChannel,
                                        320,    // 帧数据是320字节
                                        new RangeProgressHandler(handler, processValue, processValue + 10),
                                        cancellationToken);

            // processValue moves past the Qio range only when Qio was actually generated, so
            // without Qio the encoding range starts right after resampling.
            if (hasQio) {
                processValue = processValue + 10;
            }

            // 开始音频编码
            return RunVoiceEncode(configure,
                                       samples,
                                       hasHeader,
                                       qio,
                                       new RangeProgressHandler(handler, processValue, 100));
        }

        /// <summary>
        /// Same flow as Encode_Subband, but with the Subband2 function types, three bandwidth
        /// overrides instead of one, and HasSilence forced to false.
        /// </summary>
        internal Tuple<List<byte>, byte[], byte[], bool> Encode_Subband2(EncodeAudioSource source, VoiceEncodingFactor factor, bool noiseFilter, bool hasHeader, VoiceEncodingBandwidth targetBandwidth, bool hasQio, bool fillChannel, List<int> ioUsedChannel, bool loop, IProgressHandler handler, CancellationToken cancellationToken) {

            // Only Item1 of the verification result is read; it decides whether this method
            // encodes anything.
            Tuple<bool, bool, bool> verify = Quaneno.Audio.Encode.Util.Rule.VerifySubbandSetting(source.Format.SamplesPerSecond, targetBandwidth, factor);

            // Unlike Encode_Subband, a failed verification here always reports false as the
            // silence flag, since this method takes no hasSilence parameter.
            if (!verify.Item1) {
                return Tuple.Create(new List<byte>(), new byte[] { }, new byte[] { }, false);
            }

            // 获取比特率
            int bitRate = Quaneno.Audio.Encode.Util.Rule.GetBitRateValue(VoiceEncodingAlgorithm.G7221, factor);

            // 设置带宽
            Int16 bandwidth = (Int16)Quaneno.Audio.Encode.Util.Rule.COLLENCTION_BANDWIDTH.GetBandwidthValue(targetBandwidth);

            // 一帧的大小
            Int16 frameSize = (Int16)(bitRate / 50 / 8);

            // Same progress bookkeeping as in Encode_Subband: 30 points for resampling, 10 for
            // Qio, the rest for the external encoder.
            int processValue = 0;

            // 获得音频数据
            short[] samples = source.SampleDatas;

            // 获得目标采样率
            int sampleRate = bandwidth * 2;

            // 判断采样频率是否一致，不一致则重采样
            if (source.Format.SamplesPerSecond != sampleRate) {

                // The resampler's range is created before processValue advances, so its reports
                // land in 0–30.
                RangeProgressHandler iProgressHandler = new RangeProgressHandler(handler, processValue, processValue + 30);
                processValue = processValue + 30;

                // 重新采样，获得目标样本
                AlgorithmConfigure algorithmConfigure = new AlgorithmConfigure(cancellationToken);
                // Forwards resampler percentages to the range handler created just above.
                algorithmConfigure.ProgressChange += (object progress, ProgressChangedEventArgs state) => {
                    iProgressHandler.ProgressChange(state.ProgressPercentage);
                };
                // The resampled array replaces samples; the counts below and the Function choice
                // use its length.
                samples = Quaneno.Audio.Encode.Util.Algorithm.ReSampleRate(source.SampleDatas,
                                                                           source.Format.SamplesPerSecond,
                                                                           sampleRate,
                                                                           algorithmConfigure);
            }

            // 判断是否进行了取消操作，是则不进行下一步
            if (cancellationToken.IsCancellationRequested) {
                // Cancellation here happens before any named system object is created, so throwing
                // needs no cleanup.
                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
            }

            // 根据编码要求的帧头大小，计算扩容后的数据大小
            // 一帧数据为320样本
            int sampleLength = samples.Length;
            // With 200 samples and frameSize 60, the remainder is not zero, so one frame gives 60
            // bytes, and the extra frame below gives 120. Because 200 ≤ 320, Subband2_Encode_Short
            // is chosen.
            int fileSize = sampleLength % 320 != 0 ?
            ((sampleLength / 320 + 1) * frameSize) :
            (sampleLength / 320 * frameSize);

            // 修正数据大小，在进行NYQ格式数据对齐的时候，会出现丢失数据的情况
            fileSize += frameSize;

            // 特殊因子解码器需要设置的值
            var spealEncoders = new Dictionary<VoiceEncodingFactor, Int32> {
                { VoiceEncodingFactor.SUBBAND2582000BPS, 3500 },
                { VoiceEncodingFactor.SUBBAND2542000BPS, 3000 },
                { VoiceEncodingFactor.SUBBAND2552000BPS, 2500 }
            };

            // 对编码带宽进行修正
            bandwidth = (short)(spealEncoders.ContainsKey(factor) ? spealEncoders[factor] : bandwidth);

            // 配置音频处理工具
            NX1VoiceEncodeConfig configure = new NX1VoiceEncodeConfig(cancellationToken) {
                Function = samples.Length <= 320 ? EncodeFunctionType.Subband2_Encode_Short : (loop ? EncodeFunctionType.Subband2_Encode_Loop : EncodeFunctionType.Subband2_Encode),
                Decode_Output_Size = 320,                           // 解码输出大小
                Decode_Input_Size = frameSize,                      // 解码输入大小
                EncodeBandWidth = bandwidth,                        // 设置编码带宽
                PlayBandWidth = (UInt16)bandwidth,                  // 播放速度，采样率单位为赫兹，由于历史问题，依据笼统的方式定义播放速度，实际指定采样率，0x2EE-0x2EE0Hz
                G7721_BitRate = bitRate,                            // 比特率
                G7721_Samples = samples.Length,                     // 样本数
                SampleRate = sampleRate,                            // 重采样率，0-46875 Hz
                PlaySpeed = (UInt16)sampleRate,                     // 播放速度，采样率单位为赫兹，由于历史问题，依据笼统的方式定义播放速度，实际指定采样率，0x2EE-0x2EE0Hz
                SampleCount = samples.Length,                       // 样本数
                FileSize = fileSize,                                // 文件大小
                NoiseFilter = noiseFilter,                          // 噪音过滤
                HasSilence = false
            };

            // 计算Qio数据
            Tuple<List<Int32>, byte[]> qio = GenerateQioSignal(source,
                                                        samples.Length,
                                                        source.Format.SamplesPerSecond,
                                                        sampleRate,
                                                        hasQio,
                                                        fillChannel,
                                                        ioUsedChannel,
                                                        320,    // 帧数据是320字节
                                                        new RangeProgressHandler(handler, processValue, processValue + 10),
                                                        cancellationToken);

            // Advances past the Qio range only when Qio data was requested and therefore produced.
            if (hasQio) {
                processValue = processValue + 10;
            }

            // 开始音频编码
            return RunVoiceEncode(configure,
                                       samples,
                                       hasHeader,
                                       qio,
                                       new RangeProgressHandler(handler, processValue, 100));

        }

        /// <summary>
        /// Resamples to the rate that Rule returns for G7231 and CELP53000, sizes the output at 12
        /// bytes per 160-sample frame with extra trailing frames, and runs the external encoder.
        /// </summary>
        internal Tuple<List<byte>, byte[], byte[], bool> Encode_Celp(EncodeAudioSource source, Boolean noiseFilter, Boolean hasHeader, Boolean hasQio, Boolean fillChannel, List<int> ioUsedChannel, IProgressHandler handler, CancellationToken cancellationToken) {

            // Progress offset: 30 points go to resampling when it is needed, and 10 to Qio when
            // present.
            int processValue = 0;

            // 获得音频数据
            short[] samples = source.SampleDatas;

            // 获得目标采样率
            int sampleRate = Quaneno.Audio.Encode.Util.Rule.GetTargetSampleRate(VoiceEncodingAlgorithm.G7231,
                                                                                VoiceEncodingFactor.CELP53000,
                                                                                source.Format.SamplesPerSecond);

            // 判断采样频率是否一致，不一致则重采样
            if (source.Format.SamplesPerSecond != sampleRate) {

                // The captured range covers 0–30 before processValue moves on.
                RangeProgressHandler iProgressHandler = new RangeProgressHandler(handler, processValue, processValue + 30);
                processValue = processValue + 30;

                // 重新采样，获得目标样本
                AlgorithmConfigure algorithmConfigure = new AlgorithmConfigure(cancellationToken);
                // Relays resampler percentages into the 0–30 range.
                algorithmConfigure.ProgressChange += (object progress, ProgressChangedEventArgs state) => {
                    iProgressHandler.ProgressChange(state.ProgressPercentage);
                };
                // samples now holds the resampled data. SampleCount below uses its length, while
                // Celp_Samples uses the padded length.
                samples = Quaneno.Audio.Encode.Util.Algorithm.ReSampleRate(source.SampleDatas,
                                                                           source.Format.SamplesPerSecond,
                                                                           sampleRate,
                                                                           algorithmConfigure);
            }

            // 判断是否进行了取消操作，是则不进行下一步
            if (cancellationToken.IsCancellationRequested) {
                // Cancellation check before any file, semaphore or process is created.
                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
            }

            // 根据编码要求的帧头大小，计算扩容后的数据大小
            // 一帧数据为160样本
            int sampleLength = samples.Length;
            // Rounds up to whole 160-sample frames at 12 bytes each. 8000 samples give exactly 50
            // frames = 600 bytes, and 8050 samples give 51 frames = 612 bytes.
            int fileSize = sampleLength % 160 != 0 ?
                ((sampleLength / 160 + 1) * 12) :
                (sampleLength / 160 * 12);

            // 当前给定的字节数估算出来的样本大小，小于原数据大小
            if (fileSize / 12 * 160 - samples.Length < 89) {
                // One extra 12-byte frame adds 160 samples of capacity. After this step, at least
                // 89 spare samples always remain; for example, 8100 samples go from 612 to 624
                // bytes.
                fileSize = fileSize + 12;
            }

            // 最终样本大小
            sampleLength = fileSize / 12 * 160;

            // 配置音频处理工具
            NX1VoiceEncodeConfig configure = new NX1VoiceEncodeConfig(cancellationToken) {
                Function = EncodeFunctionType.Celp_Encode,              // 指定为Celp格式
                Celp_Samples = sampleLength,                            // Celp压缩后的样本数
                Decode_Output_Size = 160,                               // 解码输出大小 
                Decode_Input_Size = 12,                                 // 解码输入大小
                FileType = source.FileType,                             // 6
                SampleRate = sampleRate,                                // 重采样率，0-46875 Hz
                PlaySpeed = (ushort)sampleRate,                         // 播放速度，采样率单位为赫兹，由于历史问题，依据笼统的方式定义播放速度，实际指定采样率，0x2EE-0x2EE0Hz
                SampleCount = samples.Length,                           // 样本数
                FileSize = fileSize,                                    // 文件大小
                NoiseFilter = noiseFilter,                              // 噪音过滤
                HasSilence = false
            };

            // 计算Qio数据
            Tuple<List<Int32>, byte[]> qio = GenerateQioSignal(source,
                                                        samples.Length,
                                                        source.Format.SamplesPerSecond,
                                                        sampleRate,
                                                        hasQio,
                                                        fillChannel,
                                                        ioUsedChannel,
                                                        160,                      // 455 / 8 = 56.875 取整 = 57 具体样本数看情况，目前按照最小的算
                                                        new RangeProgressHandler(handler, processValue, processValue + 10),
                                                        cancellationToken);

            // Advances the progress start only when Qio data was generated.
            if (hasQio) {
                processValue = processValue + 10;
            }

            // 开始音频编码
            return RunVoiceEncode(configure,
                                       samples,
                                       hasHeader,
                                       qio,
                                       new RangeProgressHandler(handler, processValue, 100));
        }

        /// <summary>
        /// Encodes at the source rate without resampling. It passes 1 as the Qio frame size and
        /// gives Qio progress 0–10; encoding gets 20–100 with Qio or 0–100 without.
        /// </summary>
        internal Tuple<List<byte>, byte[], byte[], bool> Encode_ULaw(EncodeAudioSource source, bool noiseFilter, bool hasHeader, bool hasQio, bool fillChannel, List<int> ioUsedChannel, IProgressHandler handler, CancellationToken cancellationToken) {

            // 配置音频处理工具
            NX1VoiceEncodeConfig configure = new NX1VoiceEncodeConfig(cancellationToken) {
                Function = EncodeFunctionType.ULaw_Encode,
                FileType = source.FileType,
                SampleRate = source.Format.SamplesPerSecond,
                PlaySpeed = (ushort)source.Format.SamplesPerSecond,
                Ulaw_Samples = source.Format.SampleCount,
                SampleCount = source.Format.SampleCount,
                NoiseFilter = noiseFilter,
                HasSilence = false
            };

            // 开始音频编码
            return RunVoiceEncode(configure,
                                       source.SampleDatas,
                                       hasHeader,
                                       GenerateQioSignal(source,
                                                         source.SampleDatas.Length,
                                                         source.Format.SamplesPerSecond,
                                                         source.Format.SamplesPerSecond,
                                                         hasQio,
                                                         fillChannel,
                                                         ioUsedChannel,
                                                         1, // 帧大小是1
                                                         new RangeProgressHandler(handler, 0, 10),
                                                         cancellationToken),
                                       new RangeProgressHandler(handler, hasQio ? 20 : 0, 100));
        }

        /// <summary>
        /// 执行音频编码，并回调进度，通过进程间通信的方式，允许进行编码操作
        /// </summary>
        /// <param name="config">音频编码配置信息</param>
        /// <param name="datas">样本数据</param>
        /// <param name="qio">Qio数据</param>
        /// <param name="handler">进度处理器</param>
        /// <returns>{item1:编码结果数据}.{item2:参数数据}</returns>
        private static Tuple<List<byte>, byte[], byte[], bool> RunVoiceEncode(NX1VoiceEncodeConfig config, short[] datas, bool hasHeader, Tuple<List<Int32>, byte[]> qio, IProgressHandler handler) {

            // Starts from the configured silence flag. Only the subband branch below replaces it,
            // with the flag read from the encoder's output trailer.
            bool hasSilence = config.HasSilence;
            // The child's 0–100 percentages are scaled into 0–99; 100 itself is reported only in
            // the finally block, after cleanup.
            RangeProgressHandler rangeProgress = new RangeProgressHandler(handler, 0, 99);
            // Reports 0 immediately, so the range shows a start even before the child prints
            // anything.
            rangeProgress.ProgressChange(0);

            // 打开了文件流，保证关闭时能正确并及时关闭!
            // 并保证能正确关闭打开的内存映射文件!
            bool output = true;
            // A progress line must be exactly "progress:" followed by digits and "%"; any other
            // stdout line is ignored.
            Regex regex = new Regex(@"^progress:(\d+)%$");
            // Starts below 0 so that a first report of 0 passes the strictly increasing check in
            // the output handler.
            int progressValue = -1;
            MemoryMappedFile samplesMap = null;
            MemoryMappedFile configureDataMap = null;
            MemoryMappedFile adapterDataMmFile = null;
            MemoryMappedFile qioDataMmFile = null;
            MemoryMappedViewStream samplesViewStream = null;
            MemoryMappedViewStream configureDataViewStream = null;
            MemoryMappedViewStream adapterMmViewStream = null;
            MemoryMappedViewStream qioDataViewStream = null;
            BinaryWriter samplesWriter = null;
            BinaryReader adapterReader = null;
            Semaphore processSemaphore = null; // 进程等待信号
            Semaphore adapterSemaphore = null; // 适配器读取信号

            // Everything that follows is guarded. Any exception, including a cancellation
            // FaultException thrown inside, is caught below and turned into an empty result
            // instead of propagating.
            try {

                // One random prefix is shared by every named mapping and semaphore of this run;
                // the name helpers append a further random part to each.
                String tempDirectoryName = "AudioLibrary_X_" + Path.GetRandomFileName();

                #region 构造解码配置数据

                // 新建音频编码配置数据
                byte[] configureData = config.GenerateVoiceEncodeConfigData;

                // 生成临时文件名
                String arguments = GetMemoryMappedFileName(tempDirectoryName);

                // 构造内存映射文件
                configureDataMap = MemoryMappedFile.CreateNew(arguments, configureData.Length + 4);

                #endregion

                #region 构造采样数据
                // 获得文件样本数据长度
                int fixSampleDatasLength = datas.Length * 2;

                // 根据算法不同修正样本数据长度
                int sampleCount = 0;
                // Chooses which configured count sets the minimum size of the sample buffer;
                // ADPCM, ADM and any other function use AdpcmSampleCount.
                switch (config.Function) {
                    case EncodeFunctionType.Subband_Encode_Loop:
                    case EncodeFunctionType.Subband_Encode_Short:
                    case EncodeFunctionType.Subband2_Encode_Loop:
                    case EncodeFunctionType.Subband2_Encode_Short:
                    case EncodeFunctionType.Subband_Encode:
                    case EncodeFunctionType.Subband2_Encode:
                        // Subband variants use G7721_Samples, which their callers set to the
                        // (possibly resampled) sample count.
                        sampleCount = config.G7721_Samples;
                        break;
                    case EncodeFunctionType.Celp_Encode:
                        // Celp uses the padded count, for example 8160 for 8050 real samples, so
                        // the buffer is larger than the real data.
                        sampleCount = config.Celp_Samples;
                        break;
                    case EncodeFunctionType.ULaw_Encode:
                        // ULaw uses Ulaw_Samples, which Encode_ULaw sets from
                        // source.Format.SampleCount.
                        sampleCount = config.Ulaw_Samples;
                        break;
                    default:
                        // ADPCM and ADM use AdpcmSampleCount, taken from
                        // source.Format.SampleCount.
                        sampleCount = config.AdpcmSampleCount;
                        break;
                }

                // The buffer is at least as long as the configured count: 8050 Celp samples with
                // Celp_Samples 8160 give 16320 bytes, and the last 220 bytes stay zero.
                if (fixSampleDatasLength < sampleCount * 2) fixSampleDatasLength = sampleCount * 2;

                // 序列化数据
                byte[] samplesData = new byte[fixSampleDatasLength];

                // Copies only the real samples; any padding added for a larger configured count
                // stays zero.
                Buffer.BlockCopy(datas, 0, samplesData, 0, datas.Length * 2);

                // 生成临时文件名
                String samplesMMapArguments = GetMemoryMappedFileName(tempDirectoryName);

                // 构造内存映射文件
                samplesMap = MemoryMappedFile.CreateNew(samplesMMapArguments, samplesData.Length * 2 + 8);

                // 创建写入流，向内存映射文件写入数据
                samplesViewStream = samplesMap.CreateViewStream();
                // Both views are opened before writing; the config view uses the whole mapping,
                // which was sized to the config bytes plus a 4-byte length.
                configureDataViewStream = configureDataMap.CreateViewStream();

                // 文件格式：样本数据长度(4byte)+占位长度(4byte)+样本数据
                samplesWriter = new BinaryWriter(samplesViewStream);
                // The prefix is a count of 16-bit samples, not of bytes: a 16320-byte buffer is
                // written as 8160.
                samplesWriter.Write(samplesData.Length / 2);
                // The second 4-byte field is written as zero. The sample bytes start at offset 8
                // of the mapping.
                samplesWriter.Write(0);
                samplesWriter.Write(samplesData);

                // 文件格式：配置数据长度(4byte)+配置数据
                configureDataViewStream.Write(BitConverter.GetBytes(configureData.Length), 0, 4);
                // The config mapping then holds a 4-byte length followed by exactly that many
                // config bytes, which fills its capacity.
                configureDataViewStream.Write(configureData, 0, configureData.Length);

                #endregion

                #region 构造信号量

                // 生成临时信号量名称
                String semaphoreName = GetSemaphoreName(tempDirectoryName);

                // 构造信号量
                processSemaphore = new Semaphore(0, 1, semaphoreName);

                #endregion

                #region 构造通信管道

                // 生成临时信号量名称
                String adapterSemaphoreName = GetSemaphoreName(tempDirectoryName);

                // 用于存储缓冲区的开始偏移量
                String adapterMMapArguments = GetMemoryMappedFileName(tempDirectoryName);

                // 构造内存映射文件，用于保存结果数据的偏移量
                // 特殊解码算法，需要特定区域的声音数据，不需要全部声音数据
                String qioMusicSignalArguments = string.Empty;
                // Qio is null when hasQio was false. The argument then stays an empty string and
                // is still passed to the child as an empty quoted argument.
                if (qio != null) {

                    // 生成临时文件名
                    qioMusicSignalArguments = GetMemoryMappedFileName(tempDirectoryName);

                    // 构造内存映射文件，用于保存音频数据的偏移量
                    qioDataMmFile = MemoryMappedFile.CreateNew(qioMusicSignalArguments, (qio.Item1.Count + 1) * 4);

                    // 创建读取流，获取内存映射文件中的数据
                    qioDataViewStream = qioDataMmFile.CreateViewStream();

                    // 自行封装Item1的byte数组
                    // 偏移量通过数值型存储，占用4个字节
                    qioDataViewStream.Write(BitConverter.GetBytes(qio.Item1.Count), 0, 4);
                    // Each offset is written as 4 bytes after the 4-byte count, so 3 offsets fill
                    // (3+1)*4 = 16 bytes, the exact capacity of the mapping. The Item2 bytes are
                    // never passed to the child; they are appended after encoding.
                    foreach (var item in qio.Item1) {
                        qioDataViewStream.Write(BitConverter.GetBytes(item), 0, 4);
                    }

                }

                #endregion

                #region 开始启动音频编码进程，并同利用信号量进行同步
                // 启动权:PID-A
                Semaphore signal = processSemaphore;

                // 设置进程
                Process process = new Process {
                    StartInfo = {
                        Arguments = "\"" + @arguments + "\" " +
                                    "\"" + @samplesMMapArguments + "\" " +
                                    "\"" + @adapterMMapArguments + "\" " +
                                    "\"" + @semaphoreName + "\" " +
                                    "\"" + @adapterSemaphoreName + "\" " +
                                    "\"" + @qioMusicSignalArguments + "\"",
                        FileName = Executable.AUDIO_LIBRARY_X_EXECUTABLE_FILE_PATH,
                        WindowStyle = ProcessWindowStyle.Hidden,
                        CreateNoWindow = true,
                        UseShellExecute = false,
                        RedirectStandardOutput = true,
                        RedirectStandardError = true
                    }
                };

                // 接受消息
                using (process) {

                    // Runs on a reader thread for each stdout line; it updates the captured
                    // progressValue and reports through rangeProgress.
                    process.OutputDataReceived += new DataReceivedEventHandler((object sender, DataReceivedEventArgs e) => {
                        // Blank lines, and the null that marks the end of the stream, carry no
                        // progress.
                        if (String.IsNullOrEmpty(e.Data)) {
                            return;
                        }

                        // Match is anchored at both ends, so a line such as "progress:50% done"
                        // does not count.
                        Match matchResult = regex.Match(e.Data);
                        int tempProgressValue;
                        // A value is accepted only if it parses, lies in 0–100, is higher than the
                        // last accepted value, and output is still true; repeated or falling
                        // values are dropped.
                        if (matchResult.Success && StringUtils.TryParseInteger(matchResult.Groups[1].Value, out tempProgressValue, 1024) && tempProgressValue >= 0 && tempProgressValue <= 100 && progressValue < tempProgressValue && output) {
                            #region 报告进度

                            // Stores the accepted value so that later lines must exceed it.
                            progressValue = tempProgressValue;
                            // rangeProgress maps the child's 0–100 onto 0–99 of the handler passed
                            // in.
                            rangeProgress.ProgressChange(tempProgressValue);

                            #endregion
                        }
                    });

                    // Stderr is read and its lines are discarded, so the redirected error pipe
                    // keeps draining while the child runs.
                    process.ErrorDataReceived += new DataReceivedEventHandler((object sender, DataReceivedEventArgs e) => {
                    });

                    // 启动
                    process.Start();
                    // Asynchronous reading must start after Start; from this point the output
                    // handler can fire on another thread.
                    process.BeginOutputReadLine();
                    // Starts draining stderr, which is needed because RedirectStandardError is
                    // true.
                    process.BeginErrorReadLine();

                    // 取消操作
                    CancellationTokenRegistration token = config.CancellationToken.Register(() => {
                        // Releasing the semaphore wakes the WaitOne below, so a cancelled run
                        // cannot block forever waiting for a child that will never signal.
                        signal.Release(1);
                        // Kills the child only if it is still running; the cancellation is then
                        // detected by the checks after WaitOne.
                        if (!process.HasExited) process.Kill();
                    });

                    #region 截取响应结果
                    // 截获响应 启动进程完毕，等待子进程修改为0，并执行转码操作
                    // 执行权交接:PID-B
                    try {

                        // Stays empty if the result mapping cannot be opened or read, which makes
                        // the subband branch fail while reading its fields.
                        byte[] targetBytes = new byte[0];

                        // A token already cancelled at this point throws without waiting for the
                        // child.
                        if (config.CancellationToken.IsCancellationRequested) {
                            throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                        }

                        // 通过信号量同步，等待编码执行完毕，才进行后续的信号读取操作
                        signal.WaitOne();

                        // After waking, this tells a real completion apart from the release done
                        // by the cancellation callback.
                        if (config.CancellationToken.IsCancellationRequested) {
                            throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                        }

                        // Errors while opening or reading the result mapping are caught and
                        // ignored, and processing continues with whatever targetBytes holds.
                        try {

                            #region 读取信号
                            // 启动进程完毕，等待子进程退出，并执行读取操作
                            adapterDataMmFile = MemoryMappedFile.OpenExisting(adapterMMapArguments);

                            // 读取视图
                            adapterMmViewStream = adapterDataMmFile.CreateViewStream(0, 4);

                            // 获得目标字节数组的实际长度
                            Int32 targetBytesLength;
                            // The first 4 bytes of the result mapping, which the child creates
                            // under adapterMMapArguments, give the length of the encoded bytes.
                            using (adapterReader = new BinaryReader(adapterMmViewStream)) {
                                // The stored Int32 is used as a byte count for the view and the
                                // target array.
                                targetBytesLength = (int)(adapterReader.ReadInt32() / 1);
                            }

                            // Widened to long because CreateViewStream takes a long size.
                            long size = targetBytesLength;

                            // 创建读取流，获取内存映射文件中的数据
                            adapterMmViewStream = adapterDataMmFile.CreateViewStream(4, size);
                            // Allocated at the full reported length; the loop below fills it at
                            // offsets equal to the view position.
                            targetBytes = new byte[targetBytesLength];

                            // 根据数据的大小是否大于临界值，进行不同的分段读取
                            // 大数据直接如果临界缓冲区(1M)，则需要分段读取，否则内存图无法分配那么大的内存
                            using (adapterReader = new BinaryReader(adapterMmViewStream)) {

                                // 由于视图读取的大小已经指定了4字节的偏移量
                                while (adapterReader.BaseStream.Position < size) {

                                    // 判断是否进行了取消操作，是则不进行下一步
                                    if (config.CancellationToken.IsCancellationRequested) {
                                        // Cancellation is checked once per chunk, so a large
                                        // result can be abandoned partway through.
                                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                    }

                                    // Reads full 1 MiB chunks while they fit: 2.5 MiB becomes two
                                    // 1048576-byte reads and then a 524288-byte remainder.
                                    if (adapterReader.BaseStream.Position + 1048576 <= size) {

                                        // 表示此次是一个完整read
                                        byte[] item = new byte[1048576];
                                        // The position is taken before ReadBytes advances it, so
                                        // it is the chunk's destination offset in targetBytes.
                                        Int32 offset = (int)adapterReader.BaseStream.Position;
                                        // ReadBytes returns a new array and replaces the
                                        // preallocated one, so the copy uses the length of the
                                        // bytes actually read.
                                        item = adapterReader.ReadBytes(item.Length);
                                        // Copies the chunk to the same offset it held in the view.
                                        Buffer.BlockCopy(item, 0, targetBytes, offset, item.Length);

                                    } else if (size - adapterReader.BaseStream.Position > 0) {

                                        // 此次只是部分数据read，所以要根据实际数据计算大小，buffer的长度不能超过(capacityLength-position)
                                        byte[] item = new byte[size - adapterReader.BaseStream.Position];
                                        // The last partial chunk: the destination offset is again
                                        // the position before reading.
                                        Int32 offset = (int)adapterReader.BaseStream.Position;
                                        item = adapterReader.ReadBytes(item.Length);
                                        // Copies the remaining tail, which completes targetBytes
                                        // up to the reported size.
                                        Buffer.BlockCopy(item, 0, targetBytes, offset, item.Length);
                                    }
                                }
                            }

                            #endregion
                        } catch {
                        }

                        // 信号量的交接:PID-B
                        // 这里的信号是通知编码器进程，当前结果数据已经获取完毕
                        try {
                            // The child creates this semaphore; releasing it tells the child that
                            // the results have been read. Any failure to open or release it is
                            // ignored.
                            adapterSemaphore = Semaphore.OpenExisting(adapterSemaphoreName);
                            // Released once, matching the single read of the result mapping.
                            adapterSemaphore.Release();
                        } catch {

                        }

                        // 构造目标数组
                        byte[] headerData = new byte[0];

                        // Subband output carries its own leading fields and a trailer that are
                        // checked here; all other functions treat the whole result as encoded
                        // data.
                        switch (config.Function) {
                            case EncodeFunctionType.Subband_Encode_Loop:
                            case EncodeFunctionType.Subband_Encode_Short:
                            case EncodeFunctionType.Subband2_Encode_Loop:
                            case EncodeFunctionType.Subband2_Encode_Short:
                            case EncodeFunctionType.Subband_Encode:
                            case EncodeFunctionType.Subband2_Encode: {

                                    // Subband result layout: 2 bytes of bits per frame, an Int16
                                    // input size, an Int16 output size, the encoded data, a 4-byte
                                    // marker, a 4-byte size and a 2-byte silence flag. An empty
                                    // result makes the first read throw, and the outer catch
                                    // returns an empty tuple.
                                    using (adapterReader = new BinaryReader(new MemoryStream(targetBytes))) {

                                        // 反序列化目标数据
                                        byte byte1 = adapterReader.ReadByte();
                                        // Bytes are read one at a time and combined low byte
                                        // first.
                                        byte byte2 = adapterReader.ReadByte();

                                        // Combines the two bytes little-endian and sets the top
                                        // bit: 0x3C and 0x01 give 0x013C, stored as 0x813C.
                                        config.BitPerFrame = (short)(byte1 | (byte2 << 8) | 0x8000);
                                        // The child's frame sizes replace those configured by the
                                        // calling method before the header is generated.
                                        config.Decode_Input_Size = adapterReader.ReadInt16();
                                        // The output frame size from the child replaces the
                                        // configured value such as 320.
                                        config.Decode_Output_Size = adapterReader.ReadInt16();

                                        // 剩余的所有内容都是编码结果
                                        Int32 fileSize = (int)(adapterReader.BaseStream.Length - adapterReader.BaseStream.Position - 8 - 2);

                                        // 对FillSize进行修正
                                        config.FileSize = fileSize;

                                        // With Qio present, TELREVANOffset is the data length,
                                        // which is where the Qio bytes begin because they are
                                        // appended right after the data; without Qio it is 0.
                                        config.TELREVANOffset = qio != null ? fileSize : 0; // 根据是否存在Qio修正偏移量

                                        // The header is generated after FileSize and TELREVANOffset are
                                        // set, so it reflects the actual data size.
                                        var result = config.GenerateVoiceHeaderConfigData.ToList();

                                        // Pads the header with zeros up to HeaderSize, as the
                                        // in-process PCM path does.
                                        if (config.HeaderSize - result.Count > 0) {
                                            result.AddRange(new byte[config.HeaderSize - result.Count]);
                                        }

                                        // 是否从通信头开始
                                        if (!hasHeader) {

                                            // 覆写
                                            headerData = result.ToArray();
                                            // Without a header, its bytes go back as the second
                                            // tuple item and the data list starts empty.
                                            result.Clear();

                                        }

                                        // 对文件尾进行检查
                                        // 内容查询：1314411330
                                        // 参数大小：10

                                        // 添加文件数据
                                        byte[] dataBuffer = new byte[fileSize];
                                        // Reads exactly fileSize bytes, leaving the stream at the
                                        // 10-byte trailer that follows.
                                        adapterReader.Read(dataBuffer, 0, dataBuffer.Length);
                                        result.AddRange(dataBuffer);

                                        // The trailer starts with a marker that must equal the
                                        // constant checked below.
                                        UInt32 header = adapterReader.ReadUInt32();
                                        UInt32 size = adapterReader.ReadUInt32();
                                        // Any non-zero Int16 counts as silence. This value
                                        // replaces the configured flag in the returned tuple.
                                        hasSilence = adapterReader.ReadInt16() != 0;

                                        // 不匹配则清空文件数据
                                        if (header != 1314411330 || dataBuffer.Length != size) {
                                            // A wrong marker, or a size that differs from the data
                                            // length, discards the whole result, header included;
                                            // the separated header, if any, is still returned.
                                            result.Clear();
                                        }

                                        // Qio bytes are appended only to a non-empty result, so a
                                        // rejected result stays empty.
                                        if (result.Count != 0) {
                                            if (qio != null) {
                                                result.AddRange(qio.Item2);
                                            }
                                        }

                                        // Waits for the child to exit before returning, so its
                                        // stdout is finished before cleanup sets output to false.
                                        process.WaitForExit();
                                        // The third item repeats the Qio bytes that are also
                                        // appended to the data, or is empty without Qio.
                                        return Tuple.Create(result, headerData, qio != null ? qio.Item2 : new byte[0], hasSilence);
                                    }
                                }

                            default: {
                                    // Only ADPCM and ADM take their FileSize from the actual
                                    // result length; Celp and ULaw keep the FileSize they were
                                    // configured with.
                                    if (new[] { EncodeFunctionType.ADPCM_Encode, EncodeFunctionType.ADM_Encode }.Any((item) => {
                                        return item == config.Function;
                                    })) {
                                        // For ADPCM and ADM the whole result is data, with no
                                        // leading fields or trailer, so its length is the file
                                        // size.
                                        config.FileSize = targetBytes.Length;
                                    }
                                    // With Qio present, its bytes start right after the encoded
                                    // data, so the offset equals the result length.
                                    config.TELREVANOffset = qio != null ? targetBytes.Length : 0; // 根据是否存在Qio修正偏移量

                                    // The header is generated only now, after FileSize and the
                                    // offset have been updated.
                                    var result = config.GenerateVoiceHeaderConfigData.ToList();

                                    // 确定性处理头
                                    if (config.HeaderSize - result.Count > 0) {
                                        // Zero-pads the header to HeaderSize.
                                        result.AddRange(new byte[config.HeaderSize - result.Count]);
                                    }

                                    // 是否从通信头开始
                                    if (!hasHeader) {
                                        // Detaches the header into the second tuple item when
                                        // hasHeader is false.
                                        headerData = result.ToArray();
                                        // Clearing makes the data list begin with the encoded
                                        // bytes alone.
                                        result.Clear();
                                    }

                                    // No marker or size check happens on this path; the result
                                    // bytes are used as read, even when empty.
                                    result.AddRange(targetBytes);

                                    if (qio != null) {
                                        // Puts the Qio bytes after the encoded data, at
                                        // TELREVANOffset.
                                        result.AddRange(qio.Item2);
                                    }

                                    process.WaitForExit();
                                    // Returns data, detached header, Qio bytes and the silence
                                    // flag, which for these functions is the configured one.
                                    return Tuple.Create(result, headerData, qio != null ? qio.Item2 : new byte[0], hasSilence);

                                }
                        }
                    } finally {

                        // 关闭取消注册
                        token.Dispose();
                    }
                }
                #endregion

                #endregion
            } catch {

                // 自动关闭二进制采样数据写入流
                if (samplesWriter != null) {
                    // Closes the writer on the error path; the finally block below disposes it
                    // again.
                    samplesWriter.Close();
                }

                // 自动关闭二进制参数数据读取流
                if (adapterReader != null) {
                    // Closes a reader that may still be open if an exception occurred inside one
                    // of the using blocks.
                    adapterReader.Close();
                }

                // Every failure, including a cancellation inside this method, ends in an empty
                // data list and empty arrays, with the configured silence flag.
                return Tuple.Create(new List<byte>(), new byte[0], new byte[0], hasSilence);
            } finally {

                // 必须做到自动正确关闭，否则可能回领其他进程死锁
                processSemaphore.Dispose();
                // The adapter semaphore exists only if it was opened after the wait.
                if (adapterSemaphore != null) {
                    adapterSemaphore.Dispose();
                }
                // The writer belongs to the samples view stream, which is disposed next.
                samplesWriter.Dispose();

                // 必须做到自动正确关闭，否则在服务情况下会出现问题
                if (qioDataViewStream != null) {
                    // The Qio view exists only when Qio data was passed in.
                    qioDataViewStream.Dispose();
                }
                // Views are disposed before their mappings.
                samplesViewStream.Dispose();
                configureDataViewStream.Dispose();
                // Holds the last view created over the result mapping, if any.
                if (adapterMmViewStream != null) {
                    adapterMmViewStream.Dispose();
                }

                // 必须做到自动正确关闭，否则在服务情况下会出现问题
                samplesMap.Dispose();
                // Disposing the mappings this process created releases its handles to the shared
                // names.
                configureDataMap.Dispose();
                if (adapterDataMmFile != null) {
                    // Disposes the handle opened on the mapping the child created.
                    adapterDataMmFile.Dispose();
                }
                // Exists only when Qio offsets were written.
                if (qioDataMmFile != null) {
                    qioDataMmFile.Dispose();
                }

                // 新增进度报告为100%
                output = false;
                // output is cleared first, so a late stdout line cannot report after this. The
                // final 100 goes to the outer handler directly, not through the 0–99 range.
                handler.ProgressChange(100);
            }
        }

        /// <summary>
        /// 获取唯一系统信号量名称
        /// </summary>
        /// <param name="directory">目录</param>
        /// <returns>名称</returns>
        private static String GetSemaphoreName(String directory) {

            // The loop repeats until a generated name has no existing semaphore; the caller then
            // creates or passes that name.
            String name = string.Empty;
            bool f = false;

            // Each round draws a new random suffix on the shared prefix.
            while (!f) {
                try {

                    name = directory + '_' + Path.GetRandomFileName();
                    // Success means the name is taken, so the loop draws again; the handle opened
                    // here is not kept.
                    Semaphore.OpenExisting(name);

                } catch {

                    // 没有找到已存在的具名信号量，生成名称队列才结束循环
                    f = true;
                }
            }

            // Returns the first name for which OpenExisting threw; any exception, not only "not
            // found", ends the loop.
            return name;
        }

        /// <summary>
        /// Finds a name with the same probing as GetSemaphoreName, but checks it against existing
        /// memory-mapped files.
        /// </summary>
        private static String GetMemoryMappedFileName(String directory) {

            String name = string.Empty;
            bool f = false;

            // Keeps drawing new random suffixes until the open attempt fails.
            while (!f) {
                try {

                    name = directory + '_' + Path.GetRandomFileName();
                    // A successful open means the name is in use, so another suffix is tried.
                    MemoryMappedFile.OpenExisting(name);

                } catch {

                    // 没有找到已存在的内存映射文件，生成名称队列才结束循环
                    f = true;
                }
            }

            // The first name that could not be opened is returned for the caller to create, or to
            // pass to the child.
            return name;
        }

        /// <summary>
        /// 获取采样精度的转换值
        /// </summary>
        private Int16 SmapleBitConvert(SampleBitType sampleBit) {
            // Bit5 maps to 5; Bit4 and every other value, including Bit8 and Bit16, map to 4.
            switch (sampleBit) {
                case SampleBitType.Bit4:
                    return 4;
                case SampleBitType.Bit5:
                    return 5;
            }

            // The fallback of 4 also covers the modes listed in the switch that do not return 5.
            return 4;
        }

        /// <summary>
        /// 生成Qio数据
        /// </summary>
        /// <param name="source">源音频数据</param>
        /// <param name="length">原始样本数据</param>
        /// <param name="originalSamplesPerSecond">原始频率</param>
        /// <param name="fillChannel">是否填充未使用的通道</param>
        /// <returns>生成QIO后的音频数据<Item1:standby序号，Item2：与provided数据长度对齐的QIO音频数据构成的数组></returns>
        private static Tuple<List<Int32>, byte[]> GenerateQioSignal(EncodeAudioSource source, Int32 length, Int32 originalSamplesPerSecond, int lastSamplesPerSecond, Boolean hasQio, Boolean fillChannel, List<Int32> ioUsedChannel, Int32 frameSize, IProgressHandler handler, CancellationToken cancellationToken) {

            // Stays null when Qio is not requested; RunVoiceEncode takes null to mean no Qio
            // mapping, no appended bytes and an offset of 0.
            Tuple<List<Int32>, byte[]> result = null;

            // Qio数据制作
            if (hasQio) {

                // 生成QIO=>210Hz
                result = QioConverter.Execute(source.Syncs,
                                              source.Marks,
                                              ioUsedChannel,
                                              fillChannel,
                                              source.SampleDatas.Length,
                                              length,
                                              originalSamplesPerSecond,
                                              lastSamplesPerSecond,
                                              frameSize,
                                              handler: handler,
                                              cancellationToken: cancellationToken);
            }

            // Item1 holds the Int32 offsets written to the child's Qio mapping. Item2 holds the
            // bytes appended after the encoded data. The converter gets the original and the final
            // sample counts and rates, so it can relate the two timelines.
            return result;
        }

    }
}
