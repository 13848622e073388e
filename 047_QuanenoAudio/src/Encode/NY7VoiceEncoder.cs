namespace Quaneno.Audio.Encode
{
    using Quaneno.Audio;
    using Quaneno.Audio.Core;
    using Quaneno.Audio.Encode.Factory;
    using Quaneno.Audio.Encode.VALRATRA;
    using Quaneno.Audio.Encode.Util;
    using Quaneno.Core;
    using Quaneno.Util;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;

    /// <summary>
    /// Encodes audio for the VALRATRA chip series. It supports SR7, V7X and ADSR image output, raw SPI
    /// data in PCM8, PCM12 and ADPCM6, and ROM size estimates.
    /// </summary>
    internal class NY7VoiceEncoder : AbstractVoiceEncoder
    {
        /// <summary>
        /// Number of samples in one compressed SPI frame. GetTargetROMSize also rounds byte counts
        /// up to a multiple of it, and PermutationSubFrameData_ADPCM6 pads each frame's data up to
        /// it.
        /// </summary>
        private static int FrameSize
        {
            get { return 32; }
        }

        /// <summary>
        /// Frames per SPI chunk. The SPI encoders take FrameSize * FrameCount = 32 * 100 = 3200
        /// samples per GetSubData call, which matches the bufferSize the image paths use.
        /// </summary>
        private static int FrameCount
        {
            get { return 100; }
        }

        /// <summary>
        /// Routes on TargetFileType to the SR7, V7X or ADSR path, casting the configure to the
        /// subtype that path takes and wrapping TotalProgress in a new OnceProgressHandler. A
        /// configure that is not an AbstractNY7EncodingConfigure throws rather than returning a
        /// result. Any other target type returns CANCEL_ENCODING if the token is cancelled and
        /// UNDEFINED otherwise, without reading the file.
        /// </summary>
        public override IEncodingResult Encode(IEncodingConfigure configure)
        {
            AbstractNY7EncodingConfigure cf = configure as AbstractNY7EncodingConfigure;
            if (cf == null)
            {
                throw new Exception("set configure not support this function.");
            }
            switch (cf.TargetFileType)
            {
                case TargetFileType.SR7:
                    {
                        return this.Encode_SR7(cf as NY7MakeSR7EncodingConfigure
                            , new OnceProgressHandler(cf.TotalProgress)
                            );
                    }
                case TargetFileType.V7X:
                    {
                        return this.Encode_V7X(cf as NY7EncodingConfigure
                            , new OnceProgressHandler(cf.TotalProgress)
                            );
                    }
                case TargetFileType.ADSR:
                    {
                        return this.Encode_ADSR(cf as NY7MakeADSREncodingConfigure
                            , new OnceProgressHandler(cf.TotalProgress)
                            );
                    }
                default:
                    return new EncodingResult(cf.Token.IsCancellationRequested ? EncodingResultCode.CANCEL_ENCODING : EncodingResultCode.UNDEFINED, configure.FilePath);
            }
        }

        /// <summary>
        /// Produces raw SPI bytes. The source is read and checked here before the factor is looked
        /// at, so an unsupported file reports its verification code. The chosen SPI encoder then
        /// reads and checks the file again on its own.
        /// </summary>
        public override IEncodingResult SPI_Encode(IEncodingConfigure configure)
        {
            NY7SPIEncodingConfigure cf = configure as NY7SPIEncodingConfigure;
            if (cf == null)
            {
                throw new Exception("set configure not support this function.");
            }

            try
            {
                var source = ReadRawAudioSource(cf);
                var config = new NY7FileConfig(source);
                var result = this.VerifyFileSupportResult(config);
                if (result.Code != EncodingResultCode.OK)
                {
                    if (result.Exception != null)
                    {
                        // Turns the verification failure into a fault, so the catch below can
                        // build an SPIEncodingResult with the same code, inner exception and
                        // parameters. A null parameter array is replaced by an empty one before
                        // the cast to object.
                        throw new FaultException<EncodingResultCode>(result.Code, result.Exception, (result.Parameter ?? new Tuple<string, string>[0]).Cast<object>().ToArray());
                    }
                    else
                    {
                        throw new FaultException<EncodingResultCode>(result.Code);
                    }
                }

                // Only PCM8, PCM12 and ADPCM6 are encoded here. Any other factor gets
                // CANCEL_ENCODING or UNDEFINED, depending on the token, with no data.
                switch (cf.Factor)
                {
                    case VoiceEncodingFactor.PCM8:
                        return this.SPI_Encoder_PCM8(cf, new OnceProgressHandler(cf.TotalProgress));

                    case VoiceEncodingFactor.PCM12:
                        return this.SPI_Encoder_PCM12(cf, new OnceProgressHandler(cf.TotalProgress));

                    case VoiceEncodingFactor.ADPCM6:
                        return this.SPI_Encoder_ADPCM6(cf, new OnceProgressHandler(cf.TotalProgress));

                    default:
                        return new SPIEncodingResult(cf.Token.IsCancellationRequested ? EncodingResultCode.CANCEL_ENCODING : EncodingResultCode.UNDEFINED, configure.FilePath);
                }
            }
            catch (FaultException<EncodingResultCode> ex)
            {
                return new SPIEncodingResult(ex.Code, configure.FilePath, ex.InnerException, ex.Parameter);
            }
            catch (Exception ex)
            {
                // A non-fault exception carries no result code, so the token decides it: a
                // cancelled run reports CANCEL_ENCODING and anything else reports UNDEFINED, with
                // the caught exception attached.
                return new SPIEncodingResult(cf.Token.IsCancellationRequested ? EncodingResultCode.CANCEL_ENCODING : EncodingResultCode.UNDEFINED, configure.FilePath, ex);
            }
            finally
            {
                // Runs on every exit from the try, including the fault and exception paths, so
                // TotalProgress receives 100 even when encoding fails.
                cf.TotalProgress.ProgressChange(100);
            }
        }

        /// <summary>
        /// The second lambda drops the sample rate it receives, so the estimate depends only on the
        /// sample count and config.Factor. The first lambda wraps the read source in an
        /// NY7FileConfig so the check runs with VALRATRA rules.
        /// </summary>
        public override int GetTargetROMSize(IFileRomSizeConfig configure)
        {
            // Reads the source and checks it as VALRATRA, then sizes it from the sample count and the
            // configured factor.
            return GetTargetROMSize(configure as NY7FileRomSizeConfig, (source, config) => new NY7FileConfig(source)
        , (sampleCount, sampleRate, config) => new NY7SampleCountRomSizeConfig(sampleCount, config.Factor));
        }

        /// <summary>
        /// Accepts rates from 4000 to 44100 Hz inclusive. Outside that range it throws
        /// NOT_SURPORT_SAMPLE_RATE, with the minimum and maximum given as kHz text parameters "4.0"
        /// and "44.1".
        /// </summary>
        protected override void IsSupportedSampleRate(int sampleRate)
        {
            try
            {
                if (sampleRate < 4000 || sampleRate > 44100)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.NOT_SURPORT_SAMPLE_RATE
                            , new Tuple<string, string>(NOT_SURPORT_SAMPLE_RATE_LIMIT_CONDITION.MINIMUM_SAMPLE_RATE.ToString(), "4.0"),
                              new Tuple<string, string>(NOT_SURPORT_SAMPLE_RATE_LIMIT_CONDITION.MAXIMUM_SAMPLE_RATE.ToString(), "44.1"));
                }
            }
            catch (Exception ex)
            {
                // The fault thrown just above is caught here too. It is thrown again as the inner
                // exception of a second fault with the same code and limits, so callers always
                // receive this outer fault.
                throw new FaultException<EncodingResultCode>(EncodingResultCode.NOT_SURPORT_SAMPLE_RATE, ex, new Tuple<string, string>(NOT_SURPORT_SAMPLE_RATE_LIMIT_CONDITION.MINIMUM_SAMPLE_RATE.ToString(), "4.0"),
                              new Tuple<string, string>(NOT_SURPORT_SAMPLE_RATE_LIMIT_CONDITION.MAXIMUM_SAMPLE_RATE.ToString(), "44.1"));
            }
        }

        /// <summary>
        /// Sizes a ROM image from a sample count. ADPCM8 takes one byte per sample plus 4, and
        /// PCM16 takes two bytes per sample plus 8; any other factor leaves the size at 0. The sum
        /// is then rounded up to a multiple of FrameSize. Example: 1000 ADPCM8 samples give 1004,
        /// the remainder by 32 is 12, so 20 is added for 1024. 1000 PCM16 samples give 2008, the
        /// remainder is 24, so 8 is added for 2016.
        /// </summary>
        public override int GetTargetROMSize(ISampleCountRomSizeConfig configure)
        {
            int romSize = 0;

            if (configure.Factor == VoiceEncodingFactor.ADPCM8)
            {
                romSize = (int)configure.SampleCount;
                romSize += 4;
            }

            if (configure.Factor == VoiceEncodingFactor.PCM16)
            {
                romSize = (int)configure.SampleCount * 2;
                romSize += 8;
            }

            // Pads only when there is a remainder, so a size already divisible by 32, such as 64
            // or 0, is returned unchanged.
            romSize += (romSize % FrameSize) > 0 ? FrameSize - (romSize % FrameSize) : 0;
            return romSize;
        }

        /// <summary>
        /// Yes-or-no form of the support check. It returns true when the file reads and passes
        /// IsQuanenoSupportedAudioFile, and otherwise throws a plain Exception whose message comes
        /// from an EncodingResult built for the failure. Faults keep their own code and parameters,
        /// while any other exception is reported as UNKNOWN_FILE_TYPE. Once the source has been
        /// read the message is built from it; before that, from configure.FilePath.
        /// </summary>
        public override bool VerifyFileSupport(IFileConfig configure)
        {
            IRawAudioSource inWav = null;
            try
            {
                inWav = ReadRawAudioSource(configure);
                this.IsQuanenoSupportedAudioFile(configure, inWav);

                return true;
            }
            catch (FaultException<EncodingResultCode> ex)
            {
                throw new Exception((inWav != null ? new EncodingResult(ex.Code, inWav, null, ex.InnerException, ex.Parameter) : new EncodingResult(ex.Code, configure.FilePath, ex.InnerException, ex.Parameter)).Message);
            }
            catch (Exception ex)
            {
                throw new Exception((inWav != null ? new EncodingResult(EncodingResultCode.UNKNOWN_FILE_TYPE, inWav, null, ex) : new EncodingResult(EncodingResultCode.UNKNOWN_FILE_TYPE, configure.FilePath, ex)).Message);
            }
        }

        /// <summary>
        /// Result form of the same check, which every encode path calls. It returns OK with the
        /// read source, the fault's code and parameters, or UNKNOWN_FILE_TYPE for any other
        /// exception, reporting failures in the result instead of throwing them.
        /// </summary>
        public override IEncodingResult VerifyFileSupportResult(IFileConfig configure)
        {
            IRawAudioSource inWav = null;
            try
            {
                inWav = ReadRawAudioSource(configure);
                this.IsQuanenoSupportedAudioFile(configure, inWav);

                return new EncodingResult(EncodingResultCode.OK, inWav, null, (Exception)null);
            }
            catch (FaultException<EncodingResultCode> ex)
            {
                return inWav != null ? new EncodingResult(ex.Code, inWav, null, ex.InnerException, ex.Parameter) : new EncodingResult(ex.Code, configure.FilePath, ex.InnerException, ex.Parameter);
            }
            catch (Exception ex)
            {
                return inWav != null ? new EncodingResult(EncodingResultCode.UNKNOWN_FILE_TYPE, inWav, null, ex) : new EncodingResult(EncodingResultCode.UNKNOWN_FILE_TYPE, configure.FilePath, ex);
            }
        }

        /// <summary>
        /// Outer ADSR path. It reads and verifies the source, then encodes either split pieces or
        /// the whole file through Encode&lt;T&gt;, which may equalise the samples before calling
        /// the inner Encode_ADSR. Only Wave sources are split, and only when configure.Split is
        /// set; all other file types are encoded whole. Faults become results with their code and
        /// parameters, and other failures become CANCEL_ENCODING or UNDEFINED.
        /// </summary>
        private EncodingResult Encode_ADSR(NY7MakeADSREncodingConfigure configure, IProgressHandler handler)
        {
            IRawAudioSource inWav = null;

            try
            {
                inWav = ReadRawAudioSource(configure);
                //这里调用特定格式文件支持的次方法进行比较，再传入下去的inWav调用encode才是真正可以进行encode的数据
                var targetResult = this.VerifyFileSupportResult(new NY7FileConfig(inWav));
                if (targetResult.Code != EncodingResultCode.OK)
                {
                    if (targetResult.Exception != null)
                    {
                        throw new FaultException<EncodingResultCode>(targetResult.Code, targetResult.Exception, (targetResult.Parameter ?? new Tuple<string, string>[0]).Cast<object>().ToArray());
                    }
                    else
                    {
                        throw new FaultException<EncodingResultCode>(targetResult.Code);
                    }
                }

                IProgressHandler progress = new RangeProgressHandler(handler, 0, 99);
                if (configure.Split && inWav.FileType == FileType.Wave)
                {
                    // SplitEncode hands each piece to this lambda, so every piece passes through
                    // Encode<T> on its own. The noise-filter EQ and the inner ADSR encoder are
                    // therefore applied per piece, each producing its own end code.
                    return this.SplitEncode(inWav, configure, progress, (source, config, progressHandler) => this.Encode(source, config, progressHandler, this.Encode_ADSR));
                }
                else
                {
                    return this.Encode(new EncodeAudioSource(inWav), configure, progress, this.Encode_ADSR);
                }
            }
            catch (FaultException<EncodingResultCode> ex)
            {
                return inWav != null ? new EncodingResult(ex.Code, inWav, null, ex.InnerException, ex.Parameter) : new EncodingResult(ex.Code, configure.FilePath, ex.InnerException, ex.Parameter);
            }
            catch (Exception ex)
            {
                return inWav != null ? new EncodingResult(configure.Token.IsCancellationRequested ? EncodingResultCode.CANCEL_ENCODING : EncodingResultCode.UNDEFINED, inWav, null, ex.InnerException)
                                        : new EncodingResult(configure.Token.IsCancellationRequested ? EncodingResultCode.CANCEL_ENCODING : EncodingResultCode.UNDEFINED, configure.FilePath, ex.InnerException);
            }
            finally
            {
                handler.ProgressChange(100);
            }
        }

        /// <summary>
        /// Inner ADSR encoder. It compresses the samples chunk by chunk with Encoder_VALRATRA,
        /// using the configured envelope, and permutes each chunk's frames to V7X bytes. It then
        /// appends the end code and exports through FileOutputer.ExportV7X. SizeInByte is
        /// data.Count, which is the encoded bytes plus the end code.
        /// </summary>
        private EncodingResult Encode_ADSR(EncodeAudioSource source, NY7MakeADSREncodingConfigure configure, IProgressHandler handler)
        {
            FrameData lastFrame = null;
            // Carries the sample rate, factor and noise-filter settings to ExportV7X alongside the
            // encoded bytes.
            var V7XInfo = new V7xFileInfo()
            {
                SamplesPerSecond = source.Format.SamplesPerSecond,
                Factor = configure.Factor,
                NoiseFilter = configure.NoiseFilter,
                NoiseFilterEq = configure.NoiseFilterEq,
                NoiseFilterEqValue = configure.NoiseFilterEqValue,

            };

            OnceProgressHandler progress = new OnceProgressHandler(new RangeProgressHandler(handler, 0, 99));
            progress.ProgressChange(0);

            try
            {
                List<byte> data = new List<byte>();
                int sampleProcessedIndex = 0;
                // Samples are compressed in chunks of 3200, so 10000 samples run as 3200, 3200,
                // 3200 and 400. A new Encoder_VALRATRA is built per chunk, so no encoder state carries
                // over between chunks.
                int bufferSize = 3200;

                while (sampleProcessedIndex < source.SampleDatas.Length)
                {
                    if (configure.Token.IsCancellationRequested)
                    {
                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                    }
                    int encodeSize = bufferSize;
                    if (sampleProcessedIndex + encodeSize > source.SampleDatas.Length)
                    {
                        encodeSize = source.SampleDatas.Length - sampleProcessedIndex;
                    }
                    short[] intData = new short[encodeSize];
                    // Buffer.BlockCopy counts bytes, not elements, so the sample offset and length
                    // are doubled for 16-bit samples. A chunk starting at sample 3200 starts at
                    // byte 6400.
                    Buffer.BlockCopy(source.SampleDatas, sampleProcessedIndex * 2, intData, 0, intData.Length * 2);
                    sampleProcessedIndex += encodeSize;

                    var nyEncoder = new Encoder_VALRATRA();
                    nyEncoder.envelope = configure.Envelope;
                    nyEncoder.CompressData(intData.ToArray(), configure.Factor, out var frameDataArray, configure.Token);

                    // True only for the first chunk: after it sampleProcessedIndex equals that
                    // chunk's size, while after any later chunk the index is larger than the chunk
                    // size. When FirstSampleChange is set, ModifyFirstFrame adjusts frame 0, so
                    // the first chunk must produce at least one frame.
                    if (sampleProcessedIndex == encodeSize && configure.FirstSampleChange)
                    {
                        nyEncoder.ModifyFirstFrame(frameDataArray[0]);
                    }

                    // Each chunk's frames are permuted to V7X order on their own, and the
                    // resulting bytes are appended in chunk order.
                    var buffer = nyEncoder.PermutationToV7X(frameDataArray.ToArray(), configure.Token);
                    data.AddRange(buffer);
                    // Only the final frame of the last chunk outlives the loop, and GetEndCode
                    // derives the trailing bytes from it.
                    lastFrame = frameDataArray.Count > 0 ? frameDataArray[frameDataArray.Count - 1] : null;

                    // Integer percent of samples consumed, inside this handler's 0 to 99 range.
                    // After 6400 of 10000 samples, 64 is reported.
                    progress.ProgressChange(sampleProcessedIndex * 100 / source.SampleDatas.Length);
                }

                // With no samples the loop never runs, lastFrame stays null and no end code is
                // added, so ExportV7X receives an empty array.
                var endCode = lastFrame != null ? Encoder_VALRATRA.GetEndCode(lastFrame) : new byte[0];
                data.AddRange(endCode);
                //添加结束符 完成

                EncodingResult result = new EncodingResult(EncodingResultCode.OK, source.OriginalSource, new Dictionary<IRawAudioSource, IEncodedSource>() { { source.OriginalSource, FileOutputer.ExportV7X(source, V7XInfo, data.ToArray(), configure) } });
                result.SizeInByte = data.Count;

                return result;
            }
            finally
            {
                handler.ProgressChange(100);
            }
        }

        /// <summary>
        /// Outer V7X path, built like the ADSR one: it verifies the source, optionally splits Wave
        /// sources, and runs Encode&lt;T&gt; with the inner Encode_V7X. In the non-fault catch,
        /// this path stores the caught exception itself in the result.
        /// </summary>
        private EncodingResult Encode_V7X(NY7EncodingConfigure configure, IProgressHandler handler)
        {
            IRawAudioSource inWav = null;
            try
            {
                inWav = ReadRawAudioSource(configure);
                //这里调用特定格式文件支持的次方法进行比较，再传入下去的inWav调用encode才是真正可以进行encode的数据
                var targetResult = this.VerifyFileSupportResult(new NY7FileConfig(inWav));
                if (targetResult.Code != EncodingResultCode.OK)
                {
                    if (targetResult.Exception != null)
                    {
                        throw new FaultException<EncodingResultCode>(targetResult.Code, targetResult.Exception, (targetResult.Parameter ?? new Tuple<string, string>[0]).Cast<object>().ToArray());
                    }
                    else
                    {
                        throw new FaultException<EncodingResultCode>(targetResult.Code);
                    }
                }

                IProgressHandler progress = new RangeProgressHandler(handler, 0, 99);
                if (configure.Split && inWav.FileType == FileType.Wave)
                {
                    return this.SplitEncode(inWav, configure, progress, (source, config, progressHandler) => this.Encode(source, config, progressHandler, this.Encode_V7X));
                }
                else
                {
                    return this.Encode(new EncodeAudioSource(inWav), configure, progress, this.Encode_V7X);
                }
            }
            catch (FaultException<EncodingResultCode> ex)
            {
                return inWav != null ? new EncodingResult(ex.Code, inWav, null, ex.InnerException, ex.Parameter) : new EncodingResult(ex.Code, configure.FilePath, ex.InnerException, ex.Parameter);
            }
            catch (Exception ex)
            {
                return inWav != null ? new EncodingResult(configure.Token.IsCancellationRequested ? EncodingResultCode.CANCEL_ENCODING : EncodingResultCode.UNDEFINED, inWav, null, ex)
                                        : new EncodingResult(configure.Token.IsCancellationRequested ? EncodingResultCode.CANCEL_ENCODING : EncodingResultCode.UNDEFINED, configure.FilePath, ex);
            }
            finally
            {
                handler.ProgressChange(100);
            }
        }

        /// <summary>
        /// Shared pre-processing step. When NoiseFilterEq is set, it runs Algorithm.NoiseFilterEQ
        /// over the samples with the VALRATRA dB list for NoiseFilterEqValue, then hands the source
        /// to encodeFunction. With EQ, the filter reports into 10 to 20 of the handler and the
        /// encoder gets 20 to 100. Without EQ, the encoder gets 10 to 100, and nothing here reports
        /// 0 to 10. Cancellation is checked before and after filtering and once more before
        /// encoding.
        /// </summary>
        private EncodingResult Encode<T>(EncodeAudioSource source, T configure, IProgressHandler handler, Func<EncodeAudioSource, T, IProgressHandler, EncodingResult> encodeFunction) where T : INoiseFilterConfigure


        {
            int encodedProcessPerc = 10;

            if (configure.NoiseFilterEq)
            {
                if (configure.Token.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }
                RangeProgressHandler equlizerProgress = new RangeProgressHandler(handler, encodedProcessPerc, encodedProcessPerc + 10);
                encodedProcessPerc += 10;

                AlgorithmConfigure algorithmConfigure = new AlgorithmConfigure(configure.Token);
                // Forwards the algorithm's own percentages into the equaliser's slice of the
                // range.
                algorithmConfigure.ProgressChange += (progress, state) =>
                {
                    equlizerProgress.ProgressChange(state.ProgressPercentage);
                };

                // Replaces SampleDatas on the EncodeAudioSource itself, so the encoder called
                // below sees the filtered samples.
                source.SampleDatas = Algorithm.NoiseFilterEQ(source.SampleDatas, source.Format.SamplesPerSecond
                    , VoiceEncodingNoiseFilterEqFactory.GetVoiceEncodingNoiseFilterEqDbList(ChipSeries.VALRATRA, configure.NoiseFilterEqValue), algorithmConfigure);

                if (configure.Token.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }
            }

            if (configure.Token.IsCancellationRequested)
            {
                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
            }

            return encodeFunction.Invoke(source, configure, new RangeProgressHandler(handler, encodedProcessPerc, 100));
        }

        /// <summary>
        /// Inner V7X encoder. It runs the same 3200-sample loop as the ADSR path with the
        /// configured envelope, but the final chunk gets three zero samples appended when its last
        /// sample is non-zero. The collected bytes are exported with ExportV7X, and SizeInByte is
        /// their count including the end code.
        /// </summary>
        private EncodingResult Encode_V7X(EncodeAudioSource source, NY7EncodingConfigure configure, IProgressHandler handler)
        {
            try
            {
                FrameData lastFrame = null;
                var V7XInfo = new V7xFileInfo()
                {
                    SamplesPerSecond = source.Format.SamplesPerSecond,
                    Factor = configure.Factor,
                    NoiseFilter = configure.NoiseFilter,
                    NoiseFilterEq = configure.NoiseFilterEq,
                    NoiseFilterEqValue = configure.NoiseFilterEqValue,

                };

                OnceProgressHandler progress = new OnceProgressHandler(new RangeProgressHandler(handler, 0, 99));
                progress.ProgressChange(0);

                int bufferSize = 3200;
                int sampleProcessedIndex = 0;
                var frames = new List<byte>();
                while (sampleProcessedIndex < source.SampleDatas.Length)
                {
                    if (configure.Token.IsCancellationRequested)
                    {
                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                    }

                    int encodeSize = bufferSize;
                    if (sampleProcessedIndex + encodeSize > source.SampleDatas.Length)
                    {
                        encodeSize = source.SampleDatas.Length - sampleProcessedIndex;
                    }
                    short[] intData = new short[encodeSize];
                    Buffer.BlockCopy(source.SampleDatas, sampleProcessedIndex * 2, intData, 0, intData.Length * 2);
                    sampleProcessedIndex += encodeSize;

                    var nyEncoder = new Encoder_VALRATRA();
                    nyEncoder.envelope = configure.Envelope;
                    // sampleProcessedIndex has already moved past this chunk, so reaching the
                    // length marks the final chunk. Example: a final chunk of 400 samples ending
                    // in 17 becomes 403 samples ending in three zeros, while one already ending in
                    // 0 stays at 400.
                    if (sampleProcessedIndex >= source.SampleDatas.Length && intData[intData.Length - 1] != 0)
                    {
                        FillZero(ref intData);
                    }

                    nyEncoder.CompressData(intData, configure.Factor, out var frameDataArray, configure.Token);
                    if (sampleProcessedIndex == encodeSize && configure.FirstSampleChange)
                    {
                        nyEncoder.ModifyFirstFrame(frameDataArray[0]);
                    }

                    var buffer = nyEncoder.PermutationToV7X(frameDataArray.ToArray(), configure.Token);
                    frames.AddRange(buffer);
                    lastFrame = frameDataArray.Count > 0 ? frameDataArray[frameDataArray.Count - 1] : null;

                    progress.ProgressChange(sampleProcessedIndex * 100 / source.SampleDatas.Length);
                }

                var endCode = lastFrame != null ? Encoder_VALRATRA.GetEndCode(lastFrame) : new byte[0];
                frames.AddRange(endCode);

                EncodingResult result = new EncodingResult(EncodingResultCode.OK, source.OriginalSource, new Dictionary<IRawAudioSource, IEncodedSource>() { { source.OriginalSource, FileOutputer.ExportV7X(source, V7XInfo, frames.ToArray(), configure) } });
                result.SizeInByte = frames.Count;

                return result;
            }
            finally
            {
                handler.ProgressChange(100);
            }
        }

        /// <summary>
        /// SR7 path. It reads and verifies the source, then writes the V7X-permuted bytes of each
        /// 3200-sample chunk straight into a stream from OutputStreamProvider, followed by the end
        /// code of the last frame. It encodes the whole read source without EQ, splitting,
        /// envelope, last-chunk zero padding or an ExportV7X call.
        /// </summary>
        private EncodingResult Encode_SR7(NY7MakeSR7EncodingConfigure configure, IProgressHandler handler)
        {
            IRawAudioSource inWav = null;
            try
            {
                inWav = ReadRawAudioSource(configure);
                //这里调用特定格式文件支持的次方法进行比较，再传入下去的inWav调用encode才是真正可以进行encode的数据
                var targetResult = this.VerifyFileSupportResult(new NY7FileConfig(inWav));
                if (targetResult.Code != EncodingResultCode.OK)
                {
                    if (targetResult.Exception != null)
                    {
                        throw new FaultException<EncodingResultCode>(targetResult.Code, targetResult.Exception, (targetResult.Parameter ?? new Tuple<string, string>[0]).Cast<object>().ToArray());
                    }
                    else
                    {
                        throw new FaultException<EncodingResultCode>(targetResult.Code);
                    }
                }

                OnceProgressHandler progress = new OnceProgressHandler(new RangeProgressHandler(handler, 0, 99));
                progress.ProgressChange(0);

                var source = new EncodeAudioSource(inWav);

                // Names the output after the source's relative path, or after the file name in
                // configure.FilePath when that path is empty, with the extension changed to sr7.
                // For example, "voice/hello.wav" becomes "voice/hello.sr7".
                string fileName = Path.ChangeExtension(string.IsNullOrEmpty(source.RelativeFilePath) ? Path.GetFileName(configure.FilePath) : source.RelativeFilePath, "sr7");

                // The stream is disposed whenever this block exits, including on a cancellation
                // fault. By then the bytes of earlier chunks have already been written.
                using (Stream stream = configure.OutputStreamProvider.Open(fileName))
                {
                    FrameData lastFrame = null;

                    int sampleProcessedIndex = 0;
                    int bufferSize = 3200;

                    while (sampleProcessedIndex < source.SampleDatas.Length)
                    {
                        if (configure.Token.IsCancellationRequested)
                        {
                            throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                        }

                        int encodeSize = bufferSize;
                        if (sampleProcessedIndex + encodeSize > source.SampleDatas.Length)
                        {
                            encodeSize = source.SampleDatas.Length - sampleProcessedIndex;
                        }
                        short[] intData = new short[encodeSize];
                        Buffer.BlockCopy(source.SampleDatas, sampleProcessedIndex * 2, intData, 0, intData.Length * 2);
                        sampleProcessedIndex += encodeSize;

                        var nyEncoder = new Encoder_VALRATRA();
                        nyEncoder.CompressData(intData.ToArray(), configure.Factor, out var frameDataArray, configure.Token);
                        // As in the other image paths, this condition holds only for the first
                        // chunk.
                        if (sampleProcessedIndex == encodeSize && configure.FirstSampleChange)
                        {
                            nyEncoder.ModifyFirstFrame(frameDataArray[0]);
                        }

                        var buffer = nyEncoder.PermutationToV7X(frameDataArray.ToArray(), configure.Token);
                        stream.Write(buffer, 0, buffer.Length);
                        lastFrame = frameDataArray.Count > 0 ? frameDataArray[frameDataArray.Count - 1] : null;

                        progress.ProgressChange(sampleProcessedIndex * 100 / source.SampleDatas.Length);
                    }

                    // The end code follows the last chunk's bytes. SizeInByte is then read from
                    // stream.Length while the stream is still open, so it counts all the bytes the
                    // stream holds.
                    var endCode = lastFrame != null ? Encoder_VALRATRA.GetEndCode(lastFrame) : new byte[0];
                    stream.Write(endCode, 0, endCode.Length);
                    //添加结束符 完成

                    return new EncodingResult(EncodingResultCode.OK, inWav, null, (Exception)null) { SizeInByte = (int)stream.Length };
                }
            }
            catch (FaultException<EncodingResultCode> ex)
            {
                return inWav != null ? new EncodingResult(ex.Code, inWav, null, ex.InnerException, ex.Parameter) : new EncodingResult(ex.Code, configure.FilePath, ex.InnerException, ex.Parameter);
            }
            catch (Exception ex)
            {
                return inWav != null ? new EncodingResult(configure.Token.IsCancellationRequested ? EncodingResultCode.CANCEL_ENCODING : EncodingResultCode.UNDEFINED
                    , inWav, null, ex.InnerException)
                                        : new EncodingResult(configure.Token.IsCancellationRequested ? EncodingResultCode.CANCEL_ENCODING : EncodingResultCode.UNDEFINED
                                        , configure.FilePath, ex.InnerException);
            }
            finally
            {
                handler.ProgressChange(100);
            }
        }

        /// <summary>
        /// Grows the array by three elements and sets them to zero. The parameter is ref because
        /// Array.Resize allocates a new array, and the caller's variable must point to it.
        /// </summary>
        private static void FillZero(ref short[] intData)
        {
            Array.Resize(ref intData, intData.Length + 3);
            intData[intData.Length - 3] = 0;
            intData[intData.Length - 2] = 0;
            intData[intData.Length - 1] = 0;
        }

        /// <summary>
        /// SPI PCM8 encoder. It reads and verifies the source, cuts it into 3200-sample chunks with
        /// GetSubData, and compresses each chunk into 32-sample frames. It keeps the low byte of
        /// each frame value and appends one byte of 255 at the end. Every exception, including
        /// verification faults and cancellation, becomes CANCEL_ENCODING or UNDEFINED with only the
        /// file path, so the result carries no verification code or parameters.
        /// </summary>
        private SPIEncodingResult SPI_Encoder_PCM8(NY7SPIEncodingConfigure configure, IProgressHandler handler)
        {
            try
            {
                // perc starts at -1, so the first computed percentage is always reported; after
                // that, a percentage is reported only when its integer value changes.
                int perc = -1;
                var source = ReadRawAudioSource(configure);
                var config = new NY7FileConfig(source);
                var result = VerifyFileSupportResult(config);
                if (result.Code != EncodingResultCode.OK)
                {
                    if (result.Exception != null)
                    {
                        throw new FaultException<EncodingResultCode>(result.Code, result.Exception, (result.Parameter ?? new Tuple<string, string>[0]).Cast<object>().ToArray());
                    }
                    else
                    {
                        throw new FaultException<EncodingResultCode>(result.Code);
                    }
                }

                List<byte> data = new List<byte>();
                List<byte> encodedBuffer = new List<byte>();
                int sampleProcessedIndex = 0;
                int bufferSize = FrameSize * FrameCount;
                RangeProgressHandler progress = new RangeProgressHandler(handler, 0, 99);
                EncodeAudioSource voice = new EncodeAudioSource(source);

                while (sampleProcessedIndex < voice.SampleDatas.Length)
                {
                    if (configure.Token.IsCancellationRequested)
                    {
                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                    }
                    // GetSubData advances sampleProcessedIndex by the chunk size, so the
                    // percentage computed below already includes this chunk.
                    var frames = CompressFrame_PCM8(GetSubData(voice, bufferSize, ref sampleProcessedIndex), configure.Token).ToArray();
                    var bits = PermutationFramDataArray_PCM8(frames, configure.Token);
                    encodedBuffer.AddRange(bits);
                    // Integer percent of samples consumed. For example, 3200 of 10000 gives 32,
                    // and the last chunk always gives 100.
                    int percent = sampleProcessedIndex * 100 / voice.SampleDatas.Length;
                    if (perc != percent)
                    {
                        progress.ProgressChange(percent);
                        perc = percent;
                    }
                }

                data.AddRange(encodedBuffer);
                // The packed bytes are copied into data, followed by a single byte of 255.
                data.AddRange(new byte[] { 255 });

                return new SPIEncodingResult(EncodingResultCode.OK, configure.FilePath)
                {
                    Data = data,
                    Factor = VoiceEncodingFactor.PCM8,
                };

            }
            catch (Exception)
            {
                return new SPIEncodingResult(configure.Token.IsCancellationRequested ? EncodingResultCode.CANCEL_ENCODING : EncodingResultCode.UNDEFINED, configure.FilePath);
            }
            finally
            {
                handler.ProgressChange(100);
            }
        }

        /// <summary>
        /// SPI PCM12 encoder, with the same read, verify, chunk and progress flow as PCM8. Each
        /// frame's values are packed two into three bytes, and the output ends with two bytes of
        /// 255.
        /// </summary>
        private SPIEncodingResult SPI_Encoder_PCM12(NY7SPIEncodingConfigure configure, IProgressHandler handler)
        {
            try
            {
                int perc = -1;
                var source = ReadRawAudioSource(configure);
                var config = new NY7FileConfig(source);
                var result = VerifyFileSupportResult(config);

                if (result.Code != EncodingResultCode.OK)
                {
                    if (result.Exception != null)
                    {
                        throw new FaultException<EncodingResultCode>(result.Code, result.Exception, (result.Parameter ?? new Tuple<string, string>[0]).Cast<object>().ToArray());
                    }
                    else
                    {
                        throw new FaultException<EncodingResultCode>(result.Code);
                    }
                }

                List<byte> data = new List<byte>();
                List<byte> encodedBuffer = new List<byte>();
                int sampleProcessedIndex = 0;
                int bufferSize = FrameSize * FrameCount;
                RangeProgressHandler progress = new RangeProgressHandler(handler, 0, 99);
                EncodeAudioSource voice = new EncodeAudioSource(source);

                while (sampleProcessedIndex < voice.SampleDatas.Length)
                {
                    if (configure.Token.IsCancellationRequested)
                    {
                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                    }
                    var frames = CompressFrame_PCM12(GetSubData(voice, bufferSize, ref sampleProcessedIndex), configure.Token).ToArray();
                    var bits = PermutationFramDataArray_PCM12(frames, configure.Token);
                    encodedBuffer.AddRange(bits);
                    int percent = sampleProcessedIndex * 100 / voice.SampleDatas.Length;
                    if (perc != percent)
                    {
                        progress.ProgressChange(percent);
                        perc = percent;
                    }
                }

                data.AddRange(encodedBuffer);
                data.AddRange(new byte[] { 255, 255 });

                return new SPIEncodingResult(EncodingResultCode.OK, configure.FilePath)
                {
                    Data = data,
                    Factor = VoiceEncodingFactor.PCM12,
                };
            }
            catch (Exception)
            {
                return new SPIEncodingResult(configure.Token.IsCancellationRequested ? EncodingResultCode.CANCEL_ENCODING : EncodingResultCode.UNDEFINED, configure.FilePath);
            }
            finally
            {
                handler.ProgressChange(100);
            }
        }

        /// <summary>
        /// SPI ADPCM6 encoder, with the same flow as PCM8 apart from four points. The final chunk
        /// gets three zero samples when its last sample is non-zero. Frames come from
        /// CompressFrame_DPCM, and only scale frames emit bytes. The output ends with one byte of
        /// 0x80.
        /// </summary>
        private SPIEncodingResult SPI_Encoder_ADPCM6(NY7SPIEncodingConfigure configure, IProgressHandler handler)
        {
            try
            {
                int perc = -1;
                var source = ReadRawAudioSource(configure);
                var config = new NY7FileConfig(source);
                var result = VerifyFileSupportResult(config);

                if (result.Code != EncodingResultCode.OK)
                {
                    if (result.Exception != null)
                    {
                        throw new FaultException<EncodingResultCode>(result.Code, result.Exception, (result.Parameter ?? new Tuple<string, string>[0]).Cast<object>().ToArray());
                    }
                    else
                    {
                        throw new FaultException<EncodingResultCode>(result.Code);
                    }
                }

                List<byte> data = new List<byte>();
                List<byte> encodedBuffer = new List<byte>();
                int sampleProcessedIndex = 0;
                int bufferSize = FrameSize * FrameCount;
                RangeProgressHandler progress = new RangeProgressHandler(handler, 0, 99);
                EncodeAudioSource voice = new EncodeAudioSource(source);

                while (sampleProcessedIndex < voice.SampleDatas.Length)
                {
                    if (configure.Token.IsCancellationRequested)
                    {
                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                    }
                    var frameData = GetSubData(voice, bufferSize, ref sampleProcessedIndex);
                    // The index has already advanced, so this is the final chunk. A final chunk of
                    // 100 samples ending in 5 becomes 103 samples with three trailing zeros, while
                    // one ending in 0 stays at 100.
                    if (sampleProcessedIndex >= voice.SampleDatas.Length && frameData[frameData.Length - 1] != 0)
                    {
                        FillZero(ref frameData);
                    }
                    var frames = CompressFrame_ADPCM6(frameData, configure.Token).ToArray();
                    var bits = PermutationFramDataArray_ADPCM6(frames, configure.Token);
                    encodedBuffer.AddRange(bits);
                    int percent = sampleProcessedIndex * 100 / voice.SampleDatas.Length;
                    if (perc != percent)
                    {
                        progress.ProgressChange(percent);
                        perc = percent;
                    }
                }

                data.AddRange(encodedBuffer);
                data.AddRange(new byte[] { 0x80 });

                return new SPIEncodingResult(EncodingResultCode.OK, configure.FilePath)
                {
                    Data = data,
                    Factor = VoiceEncodingFactor.ADPCM6
                };
            }
            catch (Exception)
            {
                return new SPIEncodingResult(configure.Token.IsCancellationRequested ? EncodingResultCode.CANCEL_ENCODING : EncodingResultCode.UNDEFINED, configure.FilePath);
            }
            finally
            {
                handler.ProgressChange(100);
            }
        }

        /// <summary>
        /// Copies up to bufferSize samples starting at index and moves index past them; the SPI
        /// loops depend on this to end. Example: with 3100 samples, index 0 and bufferSize 3200,
        /// all 3100 are copied and index becomes 3100, which ends the loop. BlockCopy works in
        /// bytes, hence the doubled offsets for short samples.
        /// </summary>
        private short[] GetSubData(EncodeAudioSource source, int bufferSize, ref int index)
        {
            int encodeSize = bufferSize;
            if (index + encodeSize > source.SampleDatas.Length)
            {
                encodeSize = source.SampleDatas.Length - index;
            }
            short[] intData = new short[encodeSize];
            Buffer.BlockCopy(source.SampleDatas, index * 2, intData, 0, intData.Length * 2);
            index += encodeSize;
            return intData;
        }

        /// <summary>
        /// Splits a chunk into FrameSize-sample frames and compresses each one with a single
        /// Encoder_VALRATRA instance shared by every frame of this call. A chunk of 70 samples
        /// yields frames of 32, 32 and 6 samples.
        /// </summary>
        private static List<FrameData> CompressFrame_PCM8(short[] samples, CancellationToken cancellationToken)
        {
            var frameDataArray = new List<FrameData>();
            var nyEncoder = new Encoder_VALRATRA();

            int i = 0;
            while (i < samples.Length)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }
                int sampleSize = FrameSize + i <= samples.Length ? FrameSize : samples.Length - i;
                // Widens the samples to int and rounds an odd frame length up to even, leaving a
                // zero in the extra slot. A 5-sample tail becomes int[6] ending in 0, while full
                // frames stay at 32.
                int[] intData = new int[sampleSize + sampleSize % 2];
                Array.Copy(samples, i, intData, 0, sampleSize);
                frameDataArray.Add(nyEncoder.CompressFrame_PCM8(intData));
                i += sampleSize;
            }

            return frameDataArray;
        }

        /// <summary>
        /// Same framing as CompressFrame_PCM8, with each frame compressed by CompressFrame_PCM12.
        /// </summary>
        private static List<FrameData> CompressFrame_PCM12(short[] samples, CancellationToken cancellationToken)
        {
            var frameDataArray = new List<FrameData>();
            var nyEncoder = new Encoder_VALRATRA();

            int i = 0;
            while (i < samples.Length)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }
                int sampleSize = FrameSize + i <= samples.Length ? FrameSize : samples.Length - i;
                int[] intData = new int[sampleSize + sampleSize % 2];
                Array.Copy(samples, i, intData, 0, sampleSize);
                frameDataArray.Add(nyEncoder.CompressFrame_PCM12(intData));
                i += sampleSize;
            }

            return frameDataArray;
        }

        /// <summary>
        /// Same framing again, with frames compressed by CompressFrame_DPCM. Cancellation is seen
        /// through the token passed to that call rather than through a check in this loop.
        /// </summary>
        private static List<FrameData> CompressFrame_ADPCM6(short[] samples, CancellationToken cancellationToken)
        {
            var frameDataArray = new List<FrameData>();
            var nyEncoder = new Encoder_VALRATRA();

            int i = 0;
            while (i < samples.Length)
            {
                int sampleSize = FrameSize + i <= samples.Length ? FrameSize : samples.Length - i;
                int[] intData = new int[sampleSize + sampleSize % 2];
                Array.Copy(samples, i, intData, 0, sampleSize);

                frameDataArray.Add(nyEncoder.CompressFrame_DPCM(intData, cancellationToken));
                i += sampleSize;
            }

            return frameDataArray;
        }

        /// <summary>
        /// Concatenates each frame's packed bytes, in frame order, into one array.
        /// </summary>
        private static IEnumerable<byte> PermutationFramDataArray_PCM8(IEnumerable<FrameData> frameDataArray, CancellationToken cancellationToken)
        {
            List<byte> buffer = new List<byte>();
            foreach (var frameData in frameDataArray)
            {
                buffer.AddRange(PermutationSubFrameData_PCM8(frameData, cancellationToken));
            }

            return buffer.ToArray();
        }

        /// <summary>
        /// Same concatenation for PCM12 frames.
        /// </summary>
        private static IEnumerable<byte> PermutationFramDataArray_PCM12(IEnumerable<FrameData> frameDataArray, CancellationToken cancellationToken)
        {
            List<byte> buffer = new List<byte>();
            foreach (var frameData in frameDataArray)
            {
                buffer.AddRange(PermutationSubFrameData_PCM12(frameData, cancellationToken));
            }

            return buffer.ToArray();
        }

        /// <summary>
        /// Same concatenation for ADPCM6 frames; non-scale frames add nothing.
        /// </summary>
        private static IEnumerable<byte> PermutationFramDataArray_ADPCM6(IEnumerable<FrameData> frameDataArray, CancellationToken cancellationToken)
        {
            List<byte> buffer = new List<byte>();
            foreach (var frameData in frameDataArray)
            {
                buffer.AddRange(PermutationSubFrameData_ADPCM6(frameData, cancellationToken));
            }

            return buffer.ToArray();
        }

        /// <summary>
        /// Keeps the low 8 bits of each frame value, one byte per value: 0x1FF becomes 0xFF, and so
        /// does -1. The token is checked before every value.
        /// </summary>
        private static IEnumerable<byte> PermutationSubFrameData_PCM8(FrameData frameData, CancellationToken cancellationToken)
        {
            byte[] buffer = new byte[frameData.DataList.Count];

            for (int i = 0; i < frameData.DataList.Count; i++)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }
                int d = frameData.DataList[i];
                buffer[i] = (byte)(d & 0xFF);
            }

            return buffer;
        }

        /// <summary>
        /// Packs pairs of 12-bit values into three bytes, high bits first. The buffer holds 3 bytes
        /// per pair after rounding the value count up to even, so 32 values need 48 bytes. Example:
        /// d = 0xABC and nextD = 0x123 give 0xAB, 0xC1, 0x23. Reading DataList[i + 1] needs an even
        /// value count.
        /// </summary>
        private static IEnumerable<byte> PermutationSubFrameData_PCM12(FrameData frameData, CancellationToken cancellationToken)
        {
            byte[] buffer = new byte[(((frameData.DataList.Count + frameData.DataList.Count % 2) / 2) * 3)];

            for (int i = 0; i < frameData.DataList.Count; i = i + 2)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }
                // Each pair starts three bytes after the previous one: i = 10 is pair 5, which
                // writes bytes 15 to 17.
                int newIndex = (i / 2) * 3;

                int d = frameData.DataList[i];
                int nextD = frameData.DataList[i + 1];
                //0 4 8 c
                buffer[newIndex] = (byte)(d >> 4 & 0xFF);
                //0 c 4 8
                buffer[newIndex + 1] = (byte)(((d & 0xF) << 4) | ((nextD >> 8) & 0xF));
                //8 c 4 0
                buffer[newIndex + 2] = (byte)(nextD & 0xFF);
            }

            return buffer;
        }

        /// <summary>
        /// Packs one scale frame as a header byte followed by 6-bit codes, four codes to three
        /// bytes. The frame's DataList is first padded with zeros to a multiple of FrameSize, which
        /// modifies the FrameData passed in. A full 32-code frame yields 32 / 4 * 3 + 1 = 25 bytes.
        /// </summary>
        private static IEnumerable<byte> PermutationSubFrameData_ADPCM6(FrameData frameData, CancellationToken cancellationToken)
        {
            // Frames other than scale (ADPCM) frames carry no code data, so they add no bytes to
            // the output stream at all.
            if (frameData.FrameType != NY7FrameType.TYPE_SCALE_ND_FRAME)
            {
                //帧无编码数据返回空数据
                return new byte[0];
            }

            int sampleSize = FrameSize;
            // A 20-code frame leaves remainder 20, so 12 zeros are added to make 32; a 32-code
            // frame is left as it is.
            int d = frameData.DataList.Count % sampleSize;
            if (d != 0)
            {
                for (int i = 0; i < sampleSize - d; i++)
                {
                    frameData.DataList.Add(0);
                }
            }

            byte[] buffer = new byte[frameData.DataList.Count / 4 * 3 + 1];

            // Header byte: the low six bits of ScaleCode shifted left by one, so scale code 5 is
            // written as 10 and bit 0 stays clear.
            buffer[0] = (byte)((frameData.ScaleCode & 0x3F) << 1 & 0xFF);

            //32字节帧 每次处理4个采样值
            for (int i = 0; i < frameData.DataList.Count / 4; i++)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }
                int sampleIndex = i * 4;
                int value1 = frameData.DataList[sampleIndex] & 0x3f;
                int value2 = frameData.DataList[sampleIndex + 1] & 0x3f;
                int value3 = frameData.DataList[sampleIndex + 2] & 0x3f;
                int value4 = frameData.DataList[sampleIndex + 3] & 0x3f;
                int bufferIndex = i * 3;

                // Four 6-bit codes fill 24 bits. Code 1 takes the top six bits of the first byte,
                // code 2 is split 2 + 4, code 3 is split 4 + 2, and code 4 takes the low six bits
                // of the third byte. Example: codes 0x3F, 0, 0, 1 give 0xFC, 0x00, 0x01. Writes
                // start at offset 1 because byte 0 is the header.
                buffer[bufferIndex + 1] = (byte)((value1 << 2) | ((value2 >> 4) & 0x3));
                buffer[bufferIndex + 2] = (byte)((value2 & 0xF) << 4 | ((value3 >> 2) & 0xF));
                buffer[bufferIndex + 3] = (byte)((value3 & 0x3) << 6 | value4);
            }

            return buffer;
        }
    }
}
