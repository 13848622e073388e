/*
 * Checks that an audio file suits the NY5 encoder, encodes it into PCT, V5X, AD5, AD or ramp-table
 * output, and estimates ROM sizes. Encode reads the source and validates it through
 * VerifyFileSupportResult. It then hands a split Fact6 clip to SplitEncode, or calls the private
 * Encode, which fills a VoiceSource, optionally builds QIO data, adjusts the sample vector for the
 * target and runs the matching NY5 encoder. Check failures travel as
 * FaultException<EncodingResultCode> and become EncodingResult objects at the public entry points,
 * while VerifyFileSupport rethrows them as plain exceptions. Progress from the inner steps is
 * mapped onto one caller-supplied handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode.NY5;
using Quaneno.Audio.Encode.IxbeZo;
using Quaneno.Audio.Encode.Util;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Audio.Encode
{
    /// <summary>
    /// NY5 implementation of the voice encoder contract. Validation helpers throw faults, and the
    /// public methods translate those faults into results.
    /// </summary>
    internal class NY5VoiceEncoder : AbstractVoiceEncoder
    {
        /// <summary>
        /// Not available for NY5: every call throws, so callers must use Encode instead.
        /// </summary>
        public override IEncodingResult SPI_Encode(IEncodingConfigure configure)
        {
            throw new System.Exception("NY5 not support this function.");
        }

        /// <summary>
        /// Passes the base estimator three callbacks. They build a file config for a source, build
        /// a sample-count config that carries the requested factor, and give a quick length
        /// estimate from the sample count.
        /// </summary>
        public override int GetTargetROMSize(IFileRomSizeConfig configure)
        {
            return GetTargetROMSize<NY5FileRomSizeConfig>(configure as NY5FileRomSizeConfig, new System.Func<IRawAudioSource, NY5FileRomSizeConfig, IFileConfig>((Quaneno.Audio.Core.IRawAudioSource source, NY5FileRomSizeConfig config) =>
            {
                return new NY5FileConfig(source, true);
            }), new System.Func<int, int, NY5FileRomSizeConfig, ISampleCountRomSizeConfig>((int sampleCount, int sampleRate, NY5FileRomSizeConfig config) =>
            {
                return new NY5SampleCountRomSizeConfig(sampleCount, config.Factor);
            }), new System.Func<IRawAudioSource, NY5FileRomSizeConfig, int>((Quaneno.Audio.Core.IRawAudioSource source, NY5FileRomSizeConfig config) =>
            {
                // Factors not listed in the switch keep this default of 100, the same divisor as
                // Fact13. The estimate lambda reads Factor from the outer configure argument, not
                // from its own config parameter.
                int factorDivisor = 100;
                switch (configure.Factor)
                {
                    case VoiceEncodingFactor.Fact13:
                        factorDivisor = 100;
                        break;
                    case VoiceEncodingFactor.Fact12:
                        factorDivisor = 150;
                        break;
                    case VoiceEncodingFactor.Fact11:
                        factorDivisor = 151;
                        break;
                    case VoiceEncodingFactor.Fact10:
                        factorDivisor = 152;
                        break;
                    case VoiceEncodingFactor.Fact9:
                        factorDivisor = 170;
                        break;
                    case VoiceEncodingFactor.Fact8:
                        factorDivisor = 171;
                        break;
                    case VoiceEncodingFactor.Fact7:
                        factorDivisor = 172;
                        break;
                    case VoiceEncodingFactor.Fact6:
                        factorDivisor = 220;
                        break;
                    case VoiceEncodingFactor.Fact5:
                        factorDivisor = 221;
                        break;
                    case VoiceEncodingFactor.Fact4:
                        factorDivisor = 222;
                        break;
                    case VoiceEncodingFactor.Fact3:
                        factorDivisor = 238;
                        break;
                    case VoiceEncodingFactor.Fact2:
                        factorDivisor = 239;
                        break;
                    case VoiceEncodingFactor.Fact1:
                        factorDivisor = 240;
                        break;
                }

                // Estimates the encoded length by scaling the sample count by 200/factorDivisor. At Fact13
                // (factorDivisor 100) 1000 samples give 2000, and at Fact1 (factorDivisor 240) they give 833.
                return (int)(source.Format.SampleCount * 200.0 / factorDivisor);
            }));
        }

        /// <summary>
        /// Gets a byte size from a sample count. It rounds the count up to even, scales it by the
        /// per-factor table value into 16-bit words, adds header words and doubles the result to
        /// bytes.
        /// </summary>
        public override int GetTargetROMSize(ISampleCountRomSizeConfig configure)
        {
            // Odd counts are bumped by one, so 1001 samples are sized as 1002. This matches the
            // even-length padding the encoders apply.
            int evenSampleCount = configure.SampleCount + (configure.SampleCount % 2 == 0 ? 0 : 1);
            // The cast truncates any fractional word rather than rounding it.
            int wordCount = (int)((double)evenSampleCount * NY5.Constants.TargetRomSizeFactorVector[configure.Factor]);
            // Two extra words are always added, and Fact13 adds two more. A product of 500 words
            // gives (500+2)*2 = 1004 bytes, or (500+4)*2 = 1008 bytes at Fact13.
            wordCount += 2;
            if (configure.Factor == VoiceEncodingFactor.Fact13)
            {
                wordCount += 2;
            }

            return wordCount * 2;
        }

        /// <summary>
        /// Returns true only when every check passes. It never returns false, because each failure
        /// surfaces as a thrown exception whose message comes from an EncodingResult.
        /// </summary>
        public override bool VerifyFileSupport(IFileConfig configure)
        {
            // The type check sits outside the try, so a wrong config type escapes with this
            // message instead of being turned into a result.
            if (!(configure is NY5FileConfig))
            {
                throw new System.Exception("set configure not support this function.");
            }

            NY5FileConfig oConfigure = configure as NY5FileConfig;
            IRawAudioSource audioSource = null;
            try
            {
                // If reading fails, audioSource stays null, and the handlers below build the
                // result from the file path instead.
                audioSource = ReadRawAudioSource(oConfigure);
                IsQuanenoSupportedAudioFile(oConfigure.NeedSupportedPct, audioSource);
                return true;
            }
            catch (FaultException<EncodingResultCode> ex)
            {
                // A fault keeps its own code, inner exception and parameters. Only the message is
                // carried on.
                throw new System.Exception((audioSource != null ? new EncodingResult(ex.Code, audioSource, null, ex.InnerException, ex.Parameter) : new EncodingResult(ex.Code, configure.FilePath, ex.InnerException, ex.Parameter)).Message);
            }
            catch (System.Exception innerException)
            {
                // Any other exception is reported as UNKNOWN_FILE_TYPE.
                throw new System.Exception((audioSource != null ? new EncodingResult(EncodingResultCode.UNKNOWN_FILE_TYPE, audioSource, null, innerException) : new EncodingResult(EncodingResultCode.UNKNOWN_FILE_TYPE, configure.FilePath, innerException)).Message);
            }
        }

        /// <summary>
        /// Same checks as VerifyFileSupport, but outcomes are returned as results instead of
        /// thrown. Success returns OK together with the loaded source.
        /// </summary>
        public override IEncodingResult VerifyFileSupportResult(IFileConfig configure)
        {
            if (!(configure is NY5FileConfig))
            {
                throw new System.Exception("set configure not support this function.");
            }

            NY5FileConfig oConfigure = configure as NY5FileConfig;
            IRawAudioSource audioSource = null;
            try
            {
                // Reads from the same object as oConfigure. The cast above only exists to reach
                // NeedSupportedPct.
                audioSource = ReadRawAudioSource(configure);
                IsQuanenoSupportedAudioFile(oConfigure.NeedSupportedPct, audioSource);
                return new EncodingResult(EncodingResultCode.OK, audioSource);
            }
            catch (FaultException<EncodingResultCode> ex)
            {
                // Faults keep their code and parameters. Other exceptions map to
                // UNKNOWN_FILE_TYPE, attached to the source when it was read and to the path
                // otherwise.
                return audioSource != null ? new EncodingResult(ex.Code, audioSource, null, ex.InnerException, ex.Parameter) : new EncodingResult(ex.Code, configure.FilePath, ex.InnerException, ex.Parameter);
            }
            catch (System.Exception exception)
            {
                return audioSource != null ? new EncodingResult(EncodingResultCode.UNKNOWN_FILE_TYPE, audioSource, null, exception) : new EncodingResult(EncodingResultCode.UNKNOWN_FILE_TYPE, configure.FilePath, exception);
            }
        }

        /// <summary>
        /// Runs the format checks in a fixed order, and the first one that fails ends the call. For
        /// example, a wrong channel count is reported before a bad sample rate is ever checked.
        /// </summary>
        protected void IsQuanenoSupportedAudioFile(bool needSupportedPct, IRawAudioSource source)
        {
            try
            {
                // The PCM, channel and bit-depth checks come from the base class. Here, only their
                // exceptions are translated.
                IsSupportedPcmFormat(source.Format.EncodingFormat);
                IsSupportedNumberChannel(source.Format.ChannelCount);
                IsSupportedBitPerSample(source.Format.BitsPerSample);
                IsSupportedSampleRate(source.Format.SamplesPerSecond, source.Format.SampleCount, needSupportedPct);
                IsSupportedSampleCount(source.Format.SampleCount);
            }
            catch (FaultException<EncodingResultCode> ex)
            {
                // A fault from a check is re-created with the same code, inner exception and
                // parameters, so its reported error stays unchanged.
                throw new FaultException<EncodingResultCode>(ex.Code, ex.InnerException, ex.Parameter);
            }
            catch (System.Exception innerException)
            {
                // Non-fault exceptions from a check become FILE_TYPE_ERR.
                throw new FaultException<EncodingResultCode>(EncodingResultCode.FILE_TYPE_ERR, innerException);
            }
        }

        /// <summary>
        /// Accepts rates from 4000 to 44100 Hz inclusive. The limits go into the fault parameters
        /// as the strings "4.0" and "44.1".
        /// </summary>
        protected void IsSupportedSampleRate(int sampleRate, int sampleCount, bool needSupportedPct)
        {
            try
            {
                // Without the PCT requirement, the range is strict: a 48000 Hz clip fails whatever
                // its length.
                if (!needSupportedPct)
                {
                    if (sampleRate < 4000 || sampleRate > 44100)
                    {
                        throw new FaultException<EncodingResultCode>(EncodingResultCode.NOT_SURPORT_SAMPLE_RATE, new System.Tuple<string, string>("MINIMUM_SAMPLE_RATE", "4.0"), new System.Tuple<string, string>("MAXIMUM_SAMPLE_RATE", "44.1"));
                    }

                    return;
                }

                // With the PCT requirement, a rate above 44100 is allowed only when the clip has
                // exactly 256 samples. So 48000 Hz with 256 samples passes, but 48000 Hz with 257
                // samples fails. Rates below 4000 always fail.
                if (sampleRate < 4000 || (sampleRate > 44100 && sampleCount != 256))
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.NOT_SURPORT_SAMPLE_RATE, new System.Tuple<string, string>("MINIMUM_SAMPLE_RATE", "4.0"), new System.Tuple<string, string>("MAXIMUM_SAMPLE_RATE", "44.1"));
                }
            }
            catch (System.Exception innerException)
            {
                // The fault thrown above is caught here too and wrapped again. Callers therefore
                // get NOT_SURPORT_SAMPLE_RATE with the first fault as its inner exception.
                throw new FaultException<EncodingResultCode>(EncodingResultCode.NOT_SURPORT_SAMPLE_RATE, innerException, new System.Tuple<string, string>("MINIMUM_SAMPLE_RATE", "4.0"), new System.Tuple<string, string>("MAXIMUM_SAMPLE_RATE", "44.1"));
            }
        }

        /// <summary>
        /// Rejects clips shorter than 85 samples with SHORT_SAMPLE. A count of 84 fails, and 85
        /// passes.
        /// </summary>
        private static void IsSupportedSampleCount(int sampleCount)
        {
            System.Tuple<string, int> item = new System.Tuple<string, int>("SAMPLE_COUNT", 85);
            try
            {
                if (sampleCount < item.Item2)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.SHORT_SAMPLE, new System.Tuple<string, string>(item.Item1, $"{item.Item2}"));
                }
            }
            catch (System.Exception innerException)
            {
                // As in the sample-rate check, the fault thrown inside the try is wrapped again,
                // with the same code and parameters.
                throw new FaultException<EncodingResultCode>(EncodingResultCode.SHORT_SAMPLE, innerException, new System.Tuple<string, string>(item.Item1, $"{item.Item2}"));
            }
        }

        /// <summary>
        /// Public encoding entry point. Failures come back as an EncodingResult rather than an
        /// exception, except a wrong config type, which throws before the try.
        /// </summary>
        public override IEncodingResult Encode(IEncodingConfigure configure)
        {
            if (!(configure is AbstractNY5EncodingConfigure))
            {
                throw new System.Exception("set configure not support this function.");
            }

            AbstractNY5EncodingConfigure oConfigure = configure as AbstractNY5EncodingConfigure;
            IRawAudioSource audioSource = null;
            try
            {
                audioSource = ReadRawAudioSource(oConfigure);
                // Re-validates the loaded source through a fresh NY5FileConfig. Its flag is true
                // only for PCT output, so the 256-sample exception for high rates applies only to
                // that target.
                IEncodingResult encodingResult = VerifyFileSupportResult(new NY5FileConfig(audioSource, oConfigure.TargetFileType == TargetFileType.PCT));
                // A nonzero result code is raised as a fault, so the catch below builds the
                // returned result with the source attached.
                if (encodingResult.Code != 0)
                {
                    if (encodingResult.Exception != null)
                    {
                        throw new FaultException<EncodingResultCode>(encodingResult.Code, encodingResult.Exception, encodingResult.Parameter?.Cast<object>().ToArray() ?? new object[0]);
                    }

                    throw new FaultException<EncodingResultCode>(encodingResult.Code, new object[0]);
                }

                // Inner steps report on a 0–99 scale of the total progress. The finally block then
                // reports 100 once, whether encoding succeeded or failed.
                IProgressHandler totalProgressHandler = new Quaneno.Core.RangeProgressHandler(new Quaneno.Core.OnceProgressHandler(oConfigure.TotalProgress), 0, 99);
                // Only Fact6 clips with Split set take the split path. That path receives the
                // private Encode as the callback for each piece.
                if (oConfigure.Split && audioSource.FileType == Quaneno.Core.FileType.Fact6)
                {
                    return SplitEncode(audioSource, oConfigure, totalProgressHandler, Encode);
                }

                return Encode(new EncodeAudioSource(audioSource), oConfigure, totalProgressHandler);
            }
            catch (FaultException<EncodingResultCode> ex)
            {
                // If the token was cancelled, a generic failure is reported as USER_CANCELED
                // rather than PROCESSING_FAILED.
                return audioSource != null ? new EncodingResult(ex.Code, audioSource, null, ex.InnerException, ex.Parameter) : new EncodingResult(ex.Code, oConfigure.FilePath, ex.InnerException, ex.Parameter);
            }
            catch (System.Exception exception)
            {
                return audioSource != null ? new EncodingResult(oConfigure.Token.IsCancellationRequested ? EncodingResultCode.USER_CANCELED : EncodingResultCode.PROCESSING_FAILED, audioSource, null, exception) : new EncodingResult(oConfigure.Token.IsCancellationRequested ? EncodingResultCode.USER_CANCELED : EncodingResultCode.PROCESSING_FAILED, configure.FilePath, exception);
            }
            finally
            {
                oConfigure.TotalProgress.ProgressChange(100);
            }
        }

        /// <summary>
        /// Encodes one prepared clip. It fills a VoiceSource, optionally adds QIO data, adjusts the
        /// sample vector for the target format, runs the encoder, and maps the encoder's return
        /// code to a result.
        /// </summary>
        private EncodingResult Encode(EncodeAudioSource source, AbstractNY5EncodingConfigure configure, IProgressHandler handler)
        {
            try
            {
                // VoiceSource is disposed at the end of the call, and each encoder it is handed to
                // is disposed inside its own branch.
                using (VoiceSource voiceSource = new VoiceSource())
                {
                    handler.ProgressChange(0);
                    voiceSource.PCM16BitVector = source.SampleDatas.ToArray();
                    // Timing-mark (QIO) data is built only when software QIO is enabled, the clip
                    // is IxbeZo or carries marks, and no split is requested.
                    bool qioEnable = configure.SoftwareQioConfigure.Enable && (source.FileType == Quaneno.Core.FileType.IxbeZo || source.Marks.Count > 0) && !configure.Split;
                    // A non-IxbeZo clip that has marks uses marks only. In that case both channel
                    // lists are left empty.
                    bool hasMarkOnly = configure.SoftwareQioConfigure.Enable && source.FileType != Quaneno.Core.FileType.IxbeZo && source.Marks.Count > 0 && !configure.Split;
                    // The channel lists are taken from the config only for IxbeZo clips with
                    // software QIO enabled. Mark-only clips get empty lists.
                    List<int> ioUsedChannel = ((configure.SoftwareQioConfigure.Enable && source.FileType == Quaneno.Core.FileType.IxbeZo) ? configure.SoftwareQioConfigure.IoUsedChannel : new List<int>());
                    List<int> ioMaskChannel = ((configure.SoftwareQioConfigure.Enable && source.FileType == Quaneno.Core.FileType.IxbeZo) ? configure.SoftwareQioConfigure.IoMaskChannel : new List<int>());
                    if (qioEnable)
                    {
                        // QIO data is built against an even sample count. An odd-length vector is
                        // therefore copied into an array one sample longer, and the new last
                        // sample stays zero: 1001 samples become 1002.
                        if (voiceSource.PCM16BitVector.Length % 2 != 0)
                        {
                            short[] paddedSamples = new short[voiceSource.PCM16BitVector.Length + 1];
                            // BlockCopy counts bytes, hence Length * 2 for 16-bit samples.
                            System.Buffer.BlockCopy(voiceSource.PCM16BitVector, 0, paddedSamples, 0, voiceSource.PCM16BitVector.Length * 2);
                            voiceSource.PCM16BitVector = paddedSamples;
                        }

                        // The original sample count is passed along with the padded count, so
                        // timing data can be derived from the unpadded clip. The second
                        // QioConfigure is disabled. From the returned tuple, only the table
                        // (Item1) and the flag vector (Item3) are kept.
                        Tuple<ushort[], ushort[], bool[]> result = QioConverter.Execute(source.Syncs, source.Marks, source.OriginalSource.SampleDatas.Length, voiceSource.PCM16BitVector.Length, source.Format.SamplesPerSecond, new QioConfigure(qioEnable, ioUsedChannel, ioMaskChannel, configure.SoftwareQioConfigure.FillChannel, configure.SoftwareQioConfigure.MaximumLevelFunction, configure.SoftwareQioConfigure.MinimumLevelFunction), new QioConfigure(false, null, null, false, null, null), configure.Token);
                        voiceSource.QIOTableVector = result.Item1;
                        voiceSource.QIOVector = result.Item3;
                    }

                    voiceSource.SampleRate = source.Format.SamplesPerSecond;
                    voiceSource.EncodeAudioSource = source;
                    voiceSource.QioEnable = qioEnable;
                    // Sample rate, source and QioEnable are assigned before this call, and the
                    // Adjust calls in the branches below come after it.
                    voiceSource.GetPCM10BtiVector();
                    handler.ProgressChange(5);
                    // A target type not handled in the switch leaves this (0, null) value. It
                    // falls through to the default branch as OK with a size of 0.
                    Tuple<int, IEncodedSource> encodeResult = new Tuple<int, IEncodedSource>(0, null);
                    switch (configure.TargetFileType)
                    {
                        // PCT pads to an even length by repeating the last sample, then encodes
                        // without QIO.
                        case TargetFileType.PCT:
                            voiceSource.AdjustPCM10BitVectorToEvenByDuplicateLast();
                            handler.ProgressChange(10);
                            using (NY5EncoderNoQio voiceEncoder = new NY5EncoderNoQio(voiceSource))
                            {
                                encodeResult = voiceEncoder.MakePCT(false, configure);
                            }

                            break;
                        case TargetFileType.V5X:
                            // QIO output needs the QIO-capable encoder and skips the even-length
                            // adjustment, since the samples were already padded before QIO
                            // conversion.
                            if (voiceSource.QioEnable)
                            {
                                using (NY5EncoderWithQio voiceEncoder = new NY5EncoderWithQio(voiceSource))
                                {
                                    V5xFileInfo fileInfo = new V5xFileInfo
                                    {
                                        Factor = configure.Factor,
                                        HasQio = true,
                                        HasMarkOnly = hasMarkOnly,
                                        SoftwareQioUsedChannel = ioUsedChannel,
                                        QioMaskChannel = ioMaskChannel,
                                        SamplesPerSecond = voiceSource.SampleRate
                                    };
                                    // Collects each distinct mark number once, in ascending order.
                                    // Marks numbered 3, 1, 3 give the index list 1, 3.
                                    if (fileInfo.HasQio)
                                    {
                                        foreach (Quaneno.Audio.Telrevan.Mark mark in source.Marks)
                                        {
                                            if (!fileInfo.MarkIndex.Contains((int)mark.Number))
                                            {
                                                fileInfo.MarkIndex.Add((int)mark.Number);
                                            }
                                        }

                                        fileInfo.MarkIndex.Sort();
                                    }

                                    // This path maps encoder progress onto 5–99, because no
                                    // progress-10 step is reported before it.
                                    encodeResult = voiceEncoder.Compress(fileInfo, configure, new Quaneno.Core.RangeProgressHandler(handler, 5, 99));
                                }

                                break;
                            }

                            // Without QIO, V5X pads to even by repeating the last sample, and
                            // compression progress starts at 10.
                            voiceSource.AdjustPCM10BitVectorToEvenByDuplicateLast();
                            handler.ProgressChange(10);
                            using (NY5EncoderNoQio voiceEncoder = new NY5EncoderNoQio(voiceSource))
                            {
                                V5xFileInfo fileInfo = new V5xFileInfo
                                {
                                    Factor = configure.Factor,
                                    HasQio = false,
                                    HasMarkOnly = false,
                                    SoftwareQioUsedChannel = new List<int>(),
                                    SamplesPerSecond = voiceSource.SampleRate
                                };
                                encodeResult = voiceEncoder.Compress(fileInfo, configure, new Quaneno.Core.RangeProgressHandler(handler, 10, 99));
                            }

                            break;
                        case TargetFileType.AD5:
                            {
                                // AD5 adds silence at the front to make the length odd, while AD
                                // below adds silence to make it even.
                                voiceSource.AdjustPCM10BitVectorToOddByAddMuteFront();
                                handler.ProgressChange(10);
                                using (CNY5_AD5_5BitDND voiceEncoder = new CNY5_AD5_5BitDND(voiceSource))
                                {
                                    encodeResult = voiceEncoder.MakeAD5(configure);
                                }

                                break;
                            }
                        case TargetFileType.AD:
                            {
                                voiceSource.AdjustPCM10BitVectorToEvenByAddMuteFront();
                                handler.ProgressChange(10);
                                using (CNY5_AD5_5BitDND voiceEncoder = new CNY5_AD5_5BitDND(voiceSource))
                                {
                                    encodeResult = voiceEncoder.MakeAD(configure);
                                }

                                break;
                            }
                        // The ramp table is built from the vector as it stands, with no length
                        // adjustment and no progress-10 step.
                        case TargetFileType.RampTable:
                            using (NY5EncoderNoQio voiceEncoder = new NY5EncoderNoQio(voiceSource))
                            {
                                encodeResult = voiceEncoder.MakeRampUpDownTable(false, configure);
                            }

                            break;
                    }

                    // Encoders return -2 for processing failure, -1 for encoding failure, and
                    // otherwise a size in 16-bit words.
                    switch (encodeResult.Item1)
                    {
                        // Cancellation overrides both failure codes, and the result is tied to the
                        // original source when there is one.
                        case -2:
                            return source.OriginalSource != null ? new EncodingResult(configure.Token.IsCancellationRequested ? EncodingResultCode.USER_CANCELED : EncodingResultCode.PROCESSING_FAILED, source.OriginalSource) : new EncodingResult(configure.Token.IsCancellationRequested ? EncodingResultCode.USER_CANCELED : EncodingResultCode.PROCESSING_FAILED, configure.FilePath);
                        case -1:
                            return source.OriginalSource != null ? new EncodingResult(configure.Token.IsCancellationRequested ? EncodingResultCode.USER_CANCELED : EncodingResultCode.ENCODING_FAILED, source.OriginalSource) : new EncodingResult(configure.Token.IsCancellationRequested ? EncodingResultCode.USER_CANCELED : EncodingResultCode.ENCODING_FAILED, configure.FilePath);
                        default:
                            {
                                // The encoded data is keyed by the original source. A return of
                                // 1500 words becomes SizeInByte 3000.
                                EncodingResult encodingResult = new EncodingResult(EncodingResultCode.OK, source.OriginalSource, new Dictionary<IRawAudioSource, IEncodedSource> { { source.OriginalSource, encodeResult.Item2 } })
                                {
                                    SizeInByte = encodeResult.Item1 * 2
                                };
                                return encodingResult;
                            }
                    }
                }
            }
            finally
            {
                // Reports completion even when encoding fails or throws, so the progress handler
                // always reaches its range end.
                handler.ProgressChange(100);
            }
        }
    }
}
