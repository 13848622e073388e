/*
 * Checks whether an audio file can be encoded for the NY4 chip series, encodes it into V4X data,
 * and estimates the encoded size. Every public entry point first reads the raw audio source.
 * Validation runs the base format checks, then this class's sample-count and sample-rate limits.
 * Encode then either splits an NY4 source through SplitEncode or encodes it whole. Each piece goes
 * through an optional noise-filter EQ pass and then the V4X compressor. Failures are turned into
 * EncodingResult codes, which either come back as a result or, in VerifyFileSupport, are thrown as
 * a plain Exception carrying the result's message.
 */
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode.Factory;
using Quaneno.Audio.Encode.NY4;
using Quaneno.Audio.Encode.Util;
using Quaneno.Audio.Telrevan;
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Audio.Encode
{
    /// <summary>
    /// NY4檔案語音編碼工具 (分割編碼)
    /// </summary>
    class NY4VoiceEncoder : AbstractVoiceEncoder
    {
        /// <summary>
        /// 驗證檔案能否支援轉換 (Use Exception.)
        /// </summary>
        /// <param name="configure"></param>
        public override bool VerifyFileSupport(IFileConfig configure)
        {
            // Kept outside the try so the catch blocks can tell whether reading failed: with no
            // source the result is built from the file path, otherwise from the source.
            IRawAudioSource rawAudioSource = null;
            try
            {
                rawAudioSource = ReadRawAudioSource(configure);

                IsQuanenoSupportedAudioFile(configure, rawAudioSource);
                return true;
            }
            catch (FaultException<EncodingResultCode> ex)
            {
                // Keeps the fault's code, inner exception and parameters, but only the composed
                // message text reaches the caller as a plain Exception.
                throw new Exception((rawAudioSource == null ? new EncodingResult(ex.Code, configure.FilePath, ex.InnerException, ex.Parameter) : new EncodingResult(ex.Code, rawAudioSource, null, ex.InnerException, ex.Parameter)).Message);
            }
            catch (Exception ex)
            {
                // Any non-fault error, for example a read failure, is reported as
                // UNKNOWN_FILE_TYPE.
                throw new Exception((rawAudioSource == null ? new EncodingResult(EncodingResultCode.UNKNOWN_FILE_TYPE, configure.FilePath, ex) : new EncodingResult(EncodingResultCode.UNKNOWN_FILE_TYPE, rawAudioSource, null, ex)).Message);
            }
        }

        /// <summary>
        /// 驗證檔案能否支援轉換 (Use EncodingResult.)
        /// </summary>
        /// <param name="configure"></param>
        public override IEncodingResult VerifyFileSupportResult(IFileConfig configure)
        {
            IRawAudioSource rawAudioSource = null;
            try
            {
                rawAudioSource = ReadRawAudioSource(configure);

                IsQuanenoSupportedAudioFile(configure, rawAudioSource);
                // Same checks as VerifyFileSupport, but success and failure both come back as an
                // EncodingResult instead of a bool or an exception.
                return new EncodingResult(EncodingResultCode.OK, rawAudioSource, null, null);
            }
            catch (FaultException<EncodingResultCode> ex)
            {
                return (rawAudioSource == null ? new EncodingResult(ex.Code, configure.FilePath, ex.InnerException, ex.Parameter) : new EncodingResult(ex.Code, rawAudioSource, null, ex.InnerException, ex.Parameter));
            }
            catch (Exception ex)
            {
                return (rawAudioSource == null ? new EncodingResult(EncodingResultCode.UNKNOWN_FILE_TYPE, configure.FilePath, ex) : new EncodingResult(EncodingResultCode.UNKNOWN_FILE_TYPE, rawAudioSource, null, ex));
            }
        }

        /// <summary>
        /// 是否為Quaneno支援的音訊格式檔案
        /// </summary>
        /// <param name="configure"></param>
        /// <param name="source">音訊來源</param>
        protected override void IsQuanenoSupportedAudioFile(IFileConfig configure, IRawAudioSource source)
        {
            // Fault codes raised by the base check or the sample-count check pass through
            // unchanged, while any other exception becomes FILE_TYPE_ERR.
            try
            {
                base.IsQuanenoSupportedAudioFile(configure, source);

                // Runs after the base checks, so a file that fails those never reaches the length
                // check.
                IsSupportedSampleCount(source.Format.SampleCount);
            }
            catch (FaultException<EncodingResultCode> ex)
            {
                throw new FaultException<EncodingResultCode>(ex.Code, ex.InnerException, ex.Parameter);
            }
            catch (Exception ex)
            {
                throw new FaultException<EncodingResultCode>(EncodingResultCode.FILE_TYPE_ERR, ex);
            }
        }

        /// <summary>
        /// 檢查長度是否滿足最低樣本數
        /// </summary>
        /// <param name="sampleCount">音訊長度</param>
        private static void IsSupportedSampleCount(int sampleCount)
        {
            var CompareSampleCount = new Tuple<string, int>("SAMPLE_COUNT", 256); // 最低的樣本數 32(每個transition 的樣本數) * 4(每個transition重複的幀數) * 2(每幀樣本數) = 256

            try
            {
                // The limit is exclusive, so exactly 256 samples passes and 255 fails; the fault's
                // parameter pair carries the name and the limit as a string.
                if (sampleCount < CompareSampleCount.Item2)
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.SHORT_SAMPLE, new Tuple<string, string>(CompareSampleCount.Item1, $"{CompareSampleCount.Item2}"));
            }
            catch (Exception ex)
            {
                throw new FaultException<EncodingResultCode>(EncodingResultCode.SHORT_SAMPLE, ex, new Tuple<string, string>(CompareSampleCount.Item1, $"{CompareSampleCount.Item2}"));
            }
        }

        /// <summary>
        /// 是否為支援的取樣頻率
        /// </summary>
        /// <param name="sampleRate">取樣頻率</param>
        protected override void IsSupportedSampleRate(int sampleRate)
        {
            try
            {
                // Both bounds are inclusive, so 4000 and 44100 pass while 48000 is rejected; the
                // parameter values are the limits written in kHz.
                if (sampleRate < 4000 || sampleRate > 44100)
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.NOT_SURPORT_SAMPLE_RATE, new Tuple<string, string>("MINIMUM_SAMPLE_RATE", "4.0"), new Tuple<string, string>("MAXIMUM_SAMPLE_RATE", "44.1"));
            }
            catch (Exception ex)
            {
                throw new FaultException<EncodingResultCode>(EncodingResultCode.NOT_SURPORT_SAMPLE_RATE, ex, new Tuple<string, string>("MINIMUM_SAMPLE_RATE", "4.0"), new Tuple<string, string>("MAXIMUM_SAMPLE_RATE", "44.1"));
            }
        }

        /// <summary>
        /// 轉換檔案
        /// </summary>
        /// <param name="configure">轉換參數</param>
        /// <returns>轉換結果</returns>
        public override IEncodingResult Encode(IEncodingConfigure configure)
        {
            NY4EncodingConfigure c = configure as NY4EncodingConfigure;
            // Thrown before the try, so a configure of the wrong type reaches the caller as an
            // exception rather than as an EncodingResult.
            if (c == null) throw new Exception("set configure not support this function.");

            IRawAudioSource source = null;
            try
            {
                source = ReadRawAudioSource(c);

                // Re-runs the full format, length and rate validation on the source just read, and
                // turns any non-OK code back into a fault so the catch below builds the result.
                IEncodingResult verify = VerifyFileSupportResult(new NY4FileConfig(source));
                if (verify.Code != EncodingResultCode.OK)
                {
                    if (verify.Exception != null)
                        throw new FaultException<EncodingResultCode>(verify.Code, verify.Exception, (verify.Parameter ?? new Tuple<string, string>[0]).Cast<object>().ToArray());
                    throw new FaultException<EncodingResultCode>(verify.Code);
                }

                // Encoding reports into 0–99 of the total progress, and the finally block reports
                // 100, whether encoding succeeded or failed.
                var progress = new RangeProgressHandler(new OnceProgressHandler(c.TotalProgress), 0, 99);
                // Only NY4 sources with Split set go through SplitEncode, with the private Encode
                // passed as the per-piece callback; any other source is wrapped whole in an
                // EncodeAudioSource.
                if (c.Split && source.FileType == FileType.NY4) // 需要分割，且檔案為NY4
                    return this.SplitEncode(source, c, progress, Encode);
                else // 其餘
                    return Encode(new EncodeAudioSource(source), c, progress);
            }
            catch (FaultException<EncodingResultCode> ex)
            {
                return (source != null ? new EncodingResult(ex.Code, source, null, ex.InnerException, ex.Parameter) : new EncodingResult(ex.Code, c.FilePath, ex.InnerException, ex.Parameter));
            }
            catch (Exception ex)
            {
                // A non-fault exception becomes CANCEL_ENCODING if the token was cancelled,
                // otherwise FILE_ENCODE_WRONG.
                return (source != null ? new EncodingResult((c.Token.IsCancellationRequested ? EncodingResultCode.CANCEL_ENCODING : EncodingResultCode.FILE_ENCODE_WRONG), source, null, ex) : new EncodingResult((c.Token.IsCancellationRequested ? EncodingResultCode.CANCEL_ENCODING : EncodingResultCode.FILE_ENCODE_WRONG), configure.FilePath, ex));
            }
            finally
            {
                c.TotalProgress.ProgressChange(100);
            }
        }

        /// <summary>
        /// 編碼
        /// </summary>
        /// <param name="source">音訊樣本來源</param>
        /// <param name="configure">編碼參數</param>
        /// <param name="handler">進度</param>
        /// <returns></returns>
        private EncodingResult Encode(EncodeAudioSource source, NY4EncodingConfigure configure, IProgressHandler handler)
        {
            // Tracks where the next stage's slice of the handler's 0–100 range starts. The EQ pass
            // takes 0–10 and V4X gets the rest; without EQ, V4X gets the whole 0–100.
            int progressValue = 0;

            // 波型降噪
            if (configure.NoiseFilterEq)
            {
                // Cancellation is checked before the optional filter and again before V4X
                // encoding, so a cancel during filtering stops the encoder before compression
                // starts.
                if (configure.Token.IsCancellationRequested)
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);

                var subHandler = new RangeProgressHandler(handler, progressValue, progressValue + 10);
                progressValue += 10;

                AlgorithmConfigure configureModel = new AlgorithmConfigure(configure.Token);
                // Forwards the algorithm's percentage into the 10-point sub-range, so 50% from the
                // filter shows as 5 on the handler.
                configureModel.ProgressChange += (progress, state) =>
                {
                    subHandler.ProgressChange(state.ProgressPercentage);
                };

                var dbList = VoiceEncodingNoiseFilterEqFactory.GetVoiceEncodingNoiseFilterEqDbList(ChipSeries.NY4, configure.NoiseFilterEqValue);
                // Replaces the samples on the EncodeAudioSource itself, so the V4X stage encodes
                // the filtered data.
                source.SampleDatas = Algorithm.NoiseFilterEQ(source.SampleDatas, source.Format.SamplesPerSecond, dbList, configureModel);
            }


            if (configure.Token.IsCancellationRequested)
                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);

            // NY4 編碼
            return Encode_V4X(source, configure, new RangeProgressHandler(handler, progressValue, 100));
        }

        /// <summary>
        /// V4X檔案轉換
        /// </summary>
        /// <param name="source">音訊樣本來源</param>
        /// <param name="configure">編碼參數</param>
        /// <param name="handler">進度</param>
        /// <returns>轉換結果</returns>
        private EncodingResult Encode_V4X(EncodeAudioSource source, NY4EncodingConfigure configure, IProgressHandler handler)
        {
            // QIO data and marks are never embedded when Split is set. The IO channel lists are
            // empty unless the source is TELREVAN. HasMarkOnly covers non-TELREVAN sources that carry marks.
            var v4x = new V4xFileInfo()
            {
                Factor = configure.Factor,
                SamplesPerSecond = source.Format.SamplesPerSecond,
                FrameSize = configure.FrameSize,
                NoiseFilter = configure.Interpolation,
                NoiseFilterEq = configure.NoiseFilterEq,
                NoiseFilterEqValue = configure.NoiseFilterEqValue,
                HasQio = configure.SoftwareQioConfigure.Enable && (source.FileType == FileType.TELREVAN || source.Marks.Count > 0) && !configure.Split,
                HasMarkOnly = configure.SoftwareQioConfigure.Enable && source.FileType != FileType.TELREVAN && source.Marks.Count > 0 && !configure.Split,
                SoftwareQioUsedChannel = (configure.SoftwareQioConfigure.Enable && source.FileType == FileType.TELREVAN ? configure.SoftwareQioConfigure.IoUsedChannel : new List<int>()),
                QioMaskChannel = (configure.SoftwareQioConfigure.Enable && source.FileType == FileType.TELREVAN ? configure.SoftwareQioConfigure.IoMaskChannel : new List<int>()),
            };

            // Collects each distinct mark number once and sorts them ascending. For example, marks
            // numbered 3, 1, 3 give MarkIndex [1, 3].
            if (v4x.HasQio)
            {
                foreach (var m in source?.Marks ?? new System.Collections.ObjectModel.ObservableCollection<Mark>())
                {
                    if (!v4x.MarkIndex.Contains((int)m.Number))
                        v4x.MarkIndex.Add((int)m.Number);
                }
                v4x.MarkIndex.Sort();
            }

            using (CNY4CBR_4BitDND_5BitDND_Mute_PCM ny4_cbr64_4bit_5bit_mute = new CNY4CBR_4BitDND_5BitDND_Mute_PCM(false))
            {
                // An odd sample count gets one extra slot so the compressor sees an even length.
                // For example, 5 samples become an array of 6, and slot 5 holds a copy of sample
                // 4.
                int sampleCount = source.SampleDatas.Length;
                // 樣本數補成偶數
                short[] sampleDatas = new short[sampleCount + (sampleCount % 2 == 0 ? 0 : 1)];
                Buffer.BlockCopy(source.SampleDatas, 0, sampleDatas, 0, source.SampleDatas.Length * 2);
                if ((source.SampleDatas.Length % 2) != 0)
                    sampleDatas[sampleDatas.Length - 1] = source.SampleDatas[source.SampleDatas.Length - 1];

                // 軟體QIO轉換
                var qioData = (v4x.HasQio ? QioConverter.Execute(source.Syncs, source.Marks, source.OriginalSource.SampleDatas.Length, sampleDatas.Length, source.Format.SamplesPerSecond, v4x.SoftwareQioUsedChannel, v4x.QioMaskChannel, configure.SoftwareQioConfigure.FillChannel, configure.SoftwareQioConfigure.MaximumLevelFunction, configure.SoftwareQioConfigure.MinimumLevelFunction, configure.Token) : null);

                // Fixed progress points: 5 after QIO conversion, 10 after preprocessing, then
                // compression reports inside 10–99.
                handler.ProgressChange(5);

                // 資料預處理
                ny4_cbr64_4bit_5bit_mute.LoadVoiceData(source, sampleDatas, qioData?.Item2, qioData?.Item1, configure);

                handler.ProgressChange(10);

                // V4X 編碼
                var result = ny4_cbr64_4bit_5bit_mute.Compress(v4x, true, configure, new RangeProgressHandler(handler, 10, 99));

                handler.ProgressChange(99);

                switch (result.Item1) // 回傳類型(成功、失敗、中斷、未知結果)
                {
                    // Compressor status -2 maps to FILE_ENCODE_WRONG, or to CANCEL_ENCODING if the
                    // token was cancelled; the result uses the original source when there is one,
                    // else the file path.
                    case -2:
                        return (source.OriginalSource != null ? new EncodingResult(configure.Token.IsCancellationRequested ? EncodingResultCode.CANCEL_ENCODING : EncodingResultCode.FILE_ENCODE_WRONG, source.OriginalSource, null, null) : new EncodingResult(configure.Token.IsCancellationRequested ? EncodingResultCode.CANCEL_ENCODING : EncodingResultCode.FILE_ENCODE_WRONG, configure.FilePath));
                    // Status -1 maps to UNKNOWN_RESULT, again replaced by CANCEL_ENCODING when
                    // cancelled.
                    case -1:
                        return (source.OriginalSource != null ? new EncodingResult(configure.Token.IsCancellationRequested ? EncodingResultCode.CANCEL_ENCODING : EncodingResultCode.UNKNOWN_RESULT, source.OriginalSource, null, null) : new EncodingResult(configure.Token.IsCancellationRequested ? EncodingResultCode.CANCEL_ENCODING : EncodingResultCode.UNKNOWN_RESULT, configure.FilePath));
                }

                // Any other status value is taken as success, and the encoded source is keyed by
                // the original, unfiltered raw source.
                EncodingResult encodingResult = new EncodingResult(EncodingResultCode.OK, source.OriginalSource, new Dictionary<IRawAudioSource, IEncodedSource>() { { source.OriginalSource, result.Item2 } }, null);
                encodingResult.SizeInByte = result.Item1 * 2; // result.Item1是V4X轉出來的音檔大小 => 拿到轉出的檔案大小
                return encodingResult;
            }
        }

        /// <summary>
        /// ROM SPI 轉換(轉出來的是binary)
        /// </summary>
        /// <param name="configure">轉換參數</param>
        /// <returns>壓縮後的音訊資訊(size, samples...)</returns>
        public override IEncodingResult SPI_Encode(IEncodingConfigure configure)
        {
            // NY4 has no SPI encoding; this always throws.
            throw new Exception("NY4 not support this function.");
        }

        /// <summary>
        /// 取得編碼後音檔大小
        /// </summary>
        /// <param name="configure"></param>
        /// <returns></returns>
        public override int GetTargetROMSize(IFileRomSizeConfig configure)
        {
            // Delegates to the base helper with three callbacks: one building a file config from a
            // source, one building a sample-count size config that carries the factor and frame
            // size, and one computing a value from the source's sample count and factor.
            return GetTargetROMSize((configure as NY4FileRomSizeConfig),
                (source, config) => new NY4FileConfig(source),
                (sampleCount, sampleRate, config) => new NY4SampleCountRomSizeConfig(sampleCount, config.Factor, config.FrameSize),
                (source, config) =>
                {
                    Dictionary<VoiceEncodingFactor, int> dic = new Dictionary<VoiceEncodingFactor, int>() {
                        {VoiceEncodingFactor.FACTOR_1, 100}, {VoiceEncodingFactor.FACTOR_2, 150},
                        {VoiceEncodingFactor.FACTOR_3, 151}, {VoiceEncodingFactor.FACTOR_4, 152},
                        {VoiceEncodingFactor.FACTOR_6, 170}, {VoiceEncodingFactor.FACTOR_7, 171},
                        {VoiceEncodingFactor.FACTOR_8, 172}, {VoiceEncodingFactor.FACTOR_10, 220},
                        {VoiceEncodingFactor.FACTOR_11, 221}, {VoiceEncodingFactor.FACTOR_12, 222},
                        {VoiceEncodingFactor.FACTOR_13, 238}, {VoiceEncodingFactor.FACTOR_14, 239},
                        {VoiceEncodingFactor.FACTOR_15, 240}
                    };

                    // Factors missing from the table fall back to FACTOR_1's entry of 100. For
                    // example, 16000 samples at FACTOR_10 (220) give 16000 * 200 / 220 = 14545
                    // after truncation.
                    var limitSeconds = dic[(dic.ContainsKey(config.Factor) ? config.Factor : VoiceEncodingFactor.FACTOR_1)];
                    return (int)(source.Format.SampleCount * 200.0 / limitSeconds);
                });
        }

        /// <summary>
        /// 取得編碼後音檔大小
        /// </summary>
        /// <param name="configure"></param>
        /// <returns></returns>
        public override int GetTargetROMSize(ISampleCountRomSizeConfig configure)
        {
            // NY4
            int totalData_rate_4Bit = (int)((configure.SampleCount * 4.0) / 10.0 + (configure.SampleCount / 32.0) * 6 / 10.0 + 5);
            // Both base sizes are computed up front and truncated to int. For 3200 samples, the
            // 4-bit size is 1280 + 60 + 5 = 1345 and the 5-bit size is 1600 + 50 + 5 = 1655.
            int totalData_rate_5Bit = (int)((configure.SampleCount * 5.0) / 10.0 + (configure.SampleCount / 32.0) * 5 / 10.0 + 5);

            int totalData = 0;
            // FACTOR_15, FACTOR_6 and FACTOR_1 return at once. For 3200 samples they give 2690,
            // 3310 and (3200 + 2) * 2 = 6404. The other listed factors pick a level from 2 to 12
            // for the formulas below.
            switch (configure.Factor)
            {
                case VoiceEncodingFactor.FACTOR_15: return totalData_rate_4Bit * 2;
                case VoiceEncodingFactor.FACTOR_14: totalData = 2; break;
                case VoiceEncodingFactor.FACTOR_13: totalData = 3; break;
                case VoiceEncodingFactor.FACTOR_12: totalData = 4; break;
                case VoiceEncodingFactor.FACTOR_11: totalData = 5; break;
                case VoiceEncodingFactor.FACTOR_10: totalData = 6; break;
                case VoiceEncodingFactor.FACTOR_8: totalData = 7; break;
                case VoiceEncodingFactor.FACTOR_7: totalData = 8; break;
                case VoiceEncodingFactor.FACTOR_6: return totalData_rate_5Bit * 2;
                case VoiceEncodingFactor.FACTOR_4: totalData = 10; break;
                case VoiceEncodingFactor.FACTOR_3: totalData = 11; break;
                case VoiceEncodingFactor.FACTOR_2: totalData = 12; break;
                case VoiceEncodingFactor.FACTOR_1: return (configure.SampleCount + 2) * 2;
            }

            int newTotalDataSize;
            // Levels 2 to 8 use the 4-bit formula and levels 10 to 12 the 5-bit one. A factor not
            // listed leaves the level at 0, which also takes the 4-bit path.
            if (totalData <= 8) // 4bit
            {
                newTotalDataSize = (int)((configure.SampleCount) * 5.15625 - (4 + (configure.SampleCount) * 4 + (configure.SampleCount / 32) * (6) + 10));
                // Math.Log(x, 13) is log base 13, and each term is truncated before subtracting.
                // For 3200 samples at FACTOR_14 (level 2), newTotalDataSize is 16500 - 13414 =
                // 3086. The terms are 29 and 28, so actionSize = 1 * 188 / 10 = 18 and the result
                // is (1345 + 18) * 2 = 2726.
                int actionSize = (int)(((int)(newTotalDataSize / 3872.0 * (35 / Math.Log(13 - totalData, 13))) - (int)(newTotalDataSize / 3872.0 * (35 / Math.Log(12, 13)))) * 188 / 10.0);
                return (totalData_rate_4Bit + actionSize) * 2;
            }
            else // 5bit
            {
                newTotalDataSize = (configure.SampleCount) * 8 - (5 + (configure.SampleCount) * 5 + (configure.SampleCount / 32) * (5) + 10);
                // Uses log base 5 with a reference of Math.Log(5, 5) = 1. For 3200 samples at
                // FACTOR_2 (level 12), newTotalDataSize is 25600 - 16515 = 9085. The terms are 27
                // and 11, so actionSize = 16 * 157 / 10 = 251 and the result is (1655 + 251) * 2 =
                // 3812.
                int actionSize = (int)(((int)(newTotalDataSize / 3872.0 * (5 / Math.Log(13 - totalData + 1, 5))) - (int)(newTotalDataSize / 3872.0 * (5 / Math.Log(5, 5)))) * 157 / 10.0);
                return (totalData_rate_5Bit + actionSize) * 2;
            }
        }
    }
}
