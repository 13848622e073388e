/*
 * Turns raw audio into the byte image for a chip-series target and estimates the ROM size of each
 * encoding choice. Encode checks the input, optionally runs a noise-filter EQ, then picks an
 * encoder through FactorMapping. If mix-mode output would not be smaller than a plain reference,
 * it falls back to the PlayMode format instead. It then adds an optional header and optional QIO
 * data and exports the file. SPI_Encode follows the same path but returns only the raw bytes and
 * the factor actually used. The GetTargetROMSize overloads and the size helpers predict output
 * size from sample counts using the same two factor tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Audio.Encode
{
    /// <summary>
    /// Validation, reading of raw sources, split handling and the generic ROM-size path come from
    /// AbstractVoiceEncoder; this class supplies the format-specific encoding, size rules and
    /// sample-rate limits.
    /// </summary>
    internal class NY6VoiceEncoder : AbstractVoiceEncoder
    {
        /// <summary>
        /// Reports nearly every failure as an EncodingResult and does not throw it. The exception
        /// is a configure of the wrong type, which is rejected before the try block and so reaches
        /// the caller as an exception.
        /// </summary>
        public override IEncodingResult Encode(IEncodingConfigure configure)
        {
            var nyConfigure = configure as NY6EncodingConfigure;
            if (nyConfigure == null)
            {
                throw new Exception("set configure not support this function.");
            }

            // Declared outside the try so the catch blocks can tell whether reading failed (null,
            // so the result names only FilePath) or a later step failed (the result carries the
            // source).
            Audio.Core.IRawAudioSource audioSource = null;
            try
            {
                audioSource = ReadRawAudioSource(nyConfigure);
                // A failed support check is turned into a FaultException so that the catch block
                // below builds the result with the same code, inner exception and parameters.
                var supported = VerifyFileSupportResult(new NY6FileConfig(audioSource));
                if (supported.Code != EncodingResultCode.OK)
                {
                    if (supported.Exception != null)
                    {
                        throw new Quaneno.Util.FaultException<EncodingResultCode>(supported.Code, supported.Exception, (supported.Parameter ?? new Tuple<string, string>[]
                        {
                        }).Cast<object>().ToArray());
                    }
                    else
                    {
                        throw new Quaneno.Util.FaultException<EncodingResultCode>(supported.Code);
                    }
                }
                // The outer range stops at 99, and the finally block reports 100. The caller
                // therefore sees completion only after every exit path, including errors and
                // cancellation.
                var onceprogress = new Quaneno.Core.OnceProgressHandler(nyConfigure.TotalProgress);
                Quaneno.Core.IProgressHandler progressHandler = new Quaneno.Core.RangeProgressHandler(onceprogress, 0, 99);
                // Only Y-type sources with Split set take the base class's split path, which
                // receives this class's Encode as its callback. Every other source is encoded
                // whole.
                if (nyConfigure.Split && audioSource.FileType == Quaneno.Core.FileType.Y)
                {
                    return SplitEncode<NY6EncodingConfigure>(audioSource, nyConfigure, progressHandler, Encode);
                }
                var source = new EncodeAudioSource(audioSource);
                return Encode(source, nyConfigure, progressHandler);
            }
            catch (Quaneno.Util.FaultException<EncodingResultCode> e1)
            {
                // Cancellation inside the private methods arrives here as a FaultException with
                // CANCEL_ENCODING, so its code is kept as is.
                return audioSource == null ? new EncodingResult(e1.Code, nyConfigure.FilePath, e1.InnerException, e1.Parameter) : new EncodingResult(e1.Code, audioSource, null, e1.InnerException, e1.Parameter);
            }
            catch (Exception e)
            {
                // Any other exception becomes CANCEL_ENCODING if the token was already cancelled,
                // otherwise UNKNOWN_ERROR. Only the exception's InnerException is attached to the
                // result.
                return audioSource == null ? new EncodingResult((nyConfigure.Token.IsCancellationRequested ? EncodingResultCode.CANCEL_ENCODING : EncodingResultCode.UNKNOWN_ERROR), nyConfigure.FilePath, e.InnerException) : new EncodingResult((nyConfigure.Token.IsCancellationRequested ? EncodingResultCode.CANCEL_ENCODING : EncodingResultCode.UNKNOWN_ERROR), audioSource, null, e.InnerException);
            }
            finally
            {
                nyConfigure.TotalProgress.ProgressChange(100);
            }
        }

        /// <summary>
        /// Spends the first 10 points of its range on the optional noise filter, then hands the
        /// rest to Encode_V6X. Without the filter, Encode_V6X gets the whole 0–100 range.
        /// </summary>
        private EncodingResult Encode(EncodeAudioSource source, NY6EncodingConfigure configure, Quaneno.Core.IProgressHandler handler)
        {
            int progress = 0;
            // Cancellation is checked before the filter and again after it, because the filter can
            // be long and the encoder should not start once cancellation has been requested.
            if (configure.NoiseFilterEq)
            {
                if (configure.Token.IsCancellationRequested)
                {
                    throw new Quaneno.Util.FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }
                Quaneno.Core.IProgressHandler progressHandler = new Quaneno.Core.RangeProgressHandler(handler, progress, progress + 10);
                progress += 10;
                var configure2 = new AlgorithmConfigure(configure.Token);
                configure2.ProgressChange += (progress2, state) => progressHandler.ProgressChange(state.ProgressPercentage);
                // The filter replaces SampleDatas in place. Its decibel list comes from the
                // factory for the NY_6X series and the configured value, and its progress events
                // are forwarded into the 0–10 sub-range.
                source.SampleDatas = Util.Algorithm.NoiseFilterEQ(source.SampleDatas, source.Format.SamplesPerSecond, Factory.VoiceEncodingNoiseFilterEqFactory.GetVoiceEncodingNoiseFilterEqDbList(Quaneno.Core.ChipSeries.NY_6X, configure.NoiseFilterEqValue), configure2);
            }
            if (configure.Token.IsCancellationRequested)
            {
                throw new Quaneno.Util.FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
            }
            return Encode_V6X(source, configure, new Quaneno.Core.RangeProgressHandler(handler, progress, 100));
        }

        #region V6X
        /// <summary>
        /// Output layout is: optional header (4 bytes, or 10 with QIO), then the encoded audio,
        /// then any QIO data. The finally block drives this handler to 100 even when a QIO error
        /// returns early.
        /// </summary>
        private EncodingResult Encode_V6X(EncodeAudioSource source, NY6EncodingConfigure configure, Quaneno.Core.IProgressHandler handler)
        {
            try
            {
                var info = new Audio.Core.V6xFileInfo();
                info.SamplesPerSecond = source.Format.SamplesPerSecond;
                info.Factor = configure.Factor;
                info.NoiseFilterEq = configure.NoiseFilterEq;
                info.NoiseFilterEqValue = configure.NoiseFilterEqValue;
                // Starts as the factor's plain fallback format. It is changed to MixMode further
                // down only if the mixed encoding is actually used, so the header code always
                // matches the bytes produced.
                info.PlayMode = PlayMode[configure.Factor];
                info.HasHeader = configure.HasHeader;
                // QIO applies only to V-type sources whose SoftwareQioConfigure is enabled. When
                // it is off, the used-channel list is left empty.
                info.HasQio = configure.SoftwareQioConfigure.Enable && source.FileType == Quaneno.Core.FileType.V;
                info.SoftwareQioUsedChannel = info.HasQio ? configure.SoftwareQioConfigure.IoUsedChannel : new List<int>();
                if (info.HasQio)
                {
                    // Collects each distinct mark number once and sorts them ascending, so marks
                    // 3, 1, 3 give MarkIndex [1, 3].
                    foreach (var item in source.Marks)
                    {
                        if (!info.MarkIndex.Contains(item.Number))
                            info.MarkIndex.Add(item.Number);
                    }
                    info.MarkIndex.Sort();
                }

                var listBites = new List<byte>();
                var encoder = new NY6.EncoderNy6_14Bit();
                // FactorMapping reduces every user-facing factor to one of four families. A factor
                // missing from the table makes the dictionary indexer throw KeyNotFoundException,
                // which the outer catch reports as UNKNOWN_ERROR.
                switch (FactorMapping[configure.Factor])
                {
                    case Quaneno.Core.VoiceEncodingFactor.ADPCM4:
                        listBites.AddRange(encoder.Encode_ADPCM4Bit(source.SampleDatas, new Quaneno.Core.RangeProgressHandler(handler, 0, 99), cancellationToken: configure.Token));
                        break;
                    case Quaneno.Core.VoiceEncodingFactor.ADPCM5:
                        listBites.AddRange(encoder.Encode_ADPCM5Bit(source.SampleDatas, new Quaneno.Core.RangeProgressHandler(handler, 0, 99), cancellationToken: configure.Token));
                        break;
                    case Quaneno.Core.VoiceEncodingFactor.PCM:
                        listBites.AddRange(encoder.Encode_PCM(source.SampleDatas, new Quaneno.Core.RangeProgressHandler(handler, 0, 99), configure.Token));
                        break;
                    // Mix mode reports progress by hand: 0 before analysis, 5 after the split, 10
                    // after the fallback decision, then 10–99 for the encoder.
                    case Quaneno.Core.VoiceEncodingFactor.MixMode:
                        handler.ProgressChange(0);
                        var mixEncoder = new NY6.MixModeEncoder(this);
                        // Splits the samples into segments, each tagged with its own encoding
                        // factor. An empty list means no usable split was found.
                        var splitData = mixEncoder.Encode(source, configure.Factor, configure.Token);
                        handler.ProgressChange(5);
                        bool toPcm = false;
                        if (splitData.Count == 0)
                        {
                            toPcm = true;
                        }
                        else
                        {
                            // The predicted mix-mode size is compared against a reference format.
                            // Mixed encoding is kept only when it is strictly smaller; an equal
                            // size falls back.
                            int size = mixEncoder.GetTargetROMSize(ConvertToSplits(splitData));
                            // MixBit5, MixBit4As5 and MixBit4As5Pcm compare against plain PCM
                            // size. Every other mix factor compares against Bit5HighFrequency,
                            // which maps to the ADPCM5 size.
                            if (configure.Factor == Quaneno.Core.VoiceEncodingFactor.MixBit5 || configure.Factor == Quaneno.Core.VoiceEncodingFactor.MixBit4As5 || configure.Factor == Quaneno.Core.VoiceEncodingFactor.MixBit4As5Pcm)
                            {
                                int buffer = GetTargetROMSize(new NY6SampleCountRomSizeConfig(source.SampleDatas.Length, Quaneno.Core.VoiceEncodingFactor.PCM));
                                if (size >= buffer)
                                {
                                    toPcm = true;
                                }
                            }
                            else
                            {
                                int buffer = GetTargetROMSize(new NY6SampleCountRomSizeConfig(source.SampleDatas.Length, Quaneno.Core.VoiceEncodingFactor.Bit5HighFrequency));
                                if (size >= buffer)
                                {
                                    toPcm = true;
                                }
                            }
                        }
                        handler.ProgressChange(10);
                        // The fallback is named PCM but encodes in whatever PlayMode gives for the
                        // factor: PCM, ADPCM4 or ADPCM5. For example, MixBit16_1_29 falls back to
                        // ADPCM4.
                        if (toPcm)
                        {
                            listBites.AddRange(PlayMode[configure.Factor] == Quaneno.Core.VoiceEncodingFactor.PCM ? encoder.Encode_PCM(source.SampleDatas, new Quaneno.Core.RangeProgressHandler(handler, 10, 99), configure.Token) :
                                PlayMode[configure.Factor] == Quaneno.Core.VoiceEncodingFactor.ADPCM4 ? encoder.Encode_ADPCM4Bit(source.SampleDatas, new Quaneno.Core.RangeProgressHandler(handler, 10, 99), cancellationToken: configure.Token) :
                                encoder.Encode_ADPCM5Bit(source.SampleDatas, new Quaneno.Core.RangeProgressHandler(handler, 10, 99), cancellationToken: configure.Token));
                        }
                        else
                        {
                            // Only this branch sets MixMode as the play mode. The segment list and
                            // sample rate go to the encoder along with the full sample array.
                            info.PlayMode = Quaneno.Core.VoiceEncodingFactor.MixMode;
                            listBites.AddRange(encoder.Encode_ADPCM(source.SampleDatas, new Quaneno.Core.RangeProgressHandler(handler, 10, 99), splitData, source.Format.SamplesPerSecond, configure.Token));
                        }
                        break;
                }

                // Checked after encoding because the encoders take the token themselves and may
                // return partial output when it is cancelled.
                if (configure.Token.IsCancellationRequested)
                {
                    throw new Quaneno.Util.FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }
                var qioData = new byte[0];
                if (info.HasQio)
                {
                    try
                    {
                        // Builds the QIO byte block from the source's syncs and marks, the chosen
                        // and fill channels, and the sample count and rate.
                        qioData = NY6.QioConverter.Execute(source.Syncs, source.Marks, configure.SoftwareQioConfigure.IoUsedChannel, configure.SoftwareQioConfigure.FillChannel, source.SampleDatas.Length, source.Format.SamplesPerSecond, configure.QuickIOToVisioConverter, configure.Token);
                        // An empty QIO result clears both flags. That keeps the header at 4 bytes
                        // and its QIO bit at 0, so no QIO section is announced.
                        if (qioData.Length == 0)
                        {
                            info.HasQio = false;
                            info.SoftwareQioUsedChannel = new List<int>();
                        }
                    }
                    catch
                    {
                        // Any QIO conversion failure discards the encoded audio and returns a
                        // QIO_ENCODING_ERROR result naming the file path only.
                        return new EncodingResult(EncodingResultCode.QIO_ENCODING_ERROR, configure.FilePath);
                    }
                }

                if (configure.Token.IsCancellationRequested)
                {
                    throw new Quaneno.Util.FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }
                if (configure.HasHeader)
                {
                    // Scales the sample rate by 65536/2000000 and rounds half away from zero. For
                    // example, 16000 Hz gives 524.288, so 524 (0x20C). The largest rate
                    // IsSupportedSampleRate accepts, 44100, gives 1445 (0x5A5), which fits within
                    // the 12 bits written below.
                    ushort sampleFactor = (ushort)Math.Round(source.Format.SamplesPerSecond * 65536.0 / 2000000.0, MidpointRounding.AwayFromZero);
                    // The array size must equal what the writer produces: three ushorts for the
                    // QIO prefix plus two for the rate and mode, which is 10 bytes, or 4 bytes
                    // without QIO.
                    var headerData = new byte[info.HasQio ? 10 : 4];
                    using (var memFile = new System.IO.BinaryWriter(new System.IO.MemoryStream()))
                    {
                        if (info.HasQio)
                        {
                            // The value written is half the audio byte count plus 5, and only its
                            // first three bytes in BitConverter order are kept. For example, 1000
                            // audio bytes give 505 (0x1F9), bytes F9 01 00.
                            var origBuffer = BitConverter.GetBytes(listBites.Count / 2 + 5);
                            for (int i = 0; i < (3); ++i)
                            {
                                // Each byte goes in a ushort's low half, and only the first ushort
                                // gets 0x01 in its high half. The 505 example therefore writes the
                                // ushorts 0x01F9, 0x0001 and 0x0000.
                                memFile.Write((ushort)(origBuffer[i] | ((i == 0 && info.HasQio) ? 0x01 : 0) << 8));
                            }
                        }
                        // Low byte is the rate value's low 8 bits; high byte is 1 when QIO
                        // follows, otherwise 0.
                        memFile.Write((ushort)((sampleFactor & 0xFF) | ((info.HasQio ? 1 : 0) << 8)));
                        // Low byte holds the rate value's upper 4 bits OR 0x20; high byte holds
                        // the PlayModeConverter code. For 524 with ADPCM5 this ushort is 0x0122,
                        // so the header is 0C 00 22 01 without QIO.
                        memFile.Write((ushort)(((sampleFactor >> 8) & 0xF) | 0x20 | (PlayModeConverter.Convert(info.PlayMode) << 8)));
                        // Rewinds the memory stream so the bytes just written can be copied into
                        // headerData.
                        memFile.BaseStream.Position = 0;
                        memFile.BaseStream.Read(headerData, 0, headerData.Length);
                    }
                    // The header is placed in front of the audio only after encoding, because the
                    // QIO prefix depends on the final audio byte count.
                    listBites.InsertRange(0, headerData);
                }
                // The QIO block goes after the audio and is not counted in the length written into
                // the header.
                if (qioData.Length != 0)
                {
                    listBites.AddRange(qioData);
                }
                // Maps the original source to the exported V6X file. SizeInByte counts header,
                // audio and QIO bytes together.
                var result = new EncodingResult(EncodingResultCode.OK, source.OriginalSource, new Dictionary<Audio.Core.IRawAudioSource, Audio.Core.IEncodedSource>()
                {
                    {source.OriginalSource,Util.FileOutputer.ExportV6X(source,info,listBites.ToArray(),configure)}
                })
                {
                    SizeInByte = listBites.Count,
                };
                return result;
            }
            finally
            {
                handler.ProgressChange(100);
            }
        }
        #endregion

        #region SPI
        /// <summary>
        /// Mirrors Encode for SPI output, but with no split path, no header, no QIO and no file
        /// export. It returns the raw bytes and the factor that was actually encoded.
        /// </summary>
        public override IEncodingResult SPI_Encode(IEncodingConfigure configure)
        {
            var nyConfigure = configure as NY6SPIEncodingConfigure;
            if (nyConfigure == null)
            {
                throw new Exception("set configure not support this function.");
            }

            Audio.Core.IRawAudioSource audioSource = null;
            try
            {
                audioSource = ReadRawAudioSource(nyConfigure);
                var supported = VerifyFileSupportResult(new NY6FileConfig(audioSource));
                if (supported.Code != EncodingResultCode.OK)
                {
                    if (supported.Exception != null)
                    {
                        throw new Quaneno.Util.FaultException<EncodingResultCode>(supported.Code, supported.Exception, (supported.Parameter ?? new Tuple<string, string>[] { }).Cast<object>().ToArray());
                    }
                    else
                    {
                        throw new Quaneno.Util.FaultException<EncodingResultCode>(supported.Code);
                    }
                }
                // Starts at 0 and becomes 10 when the filter runs, so the encoder always gets the
                // rest of the 0–99 outer range.
                int progress = 0;
                var onceprogress = new Quaneno.Core.OnceProgressHandler(nyConfigure.TotalProgress);
                Quaneno.Core.IProgressHandler progressHandler = new Quaneno.Core.RangeProgressHandler(onceprogress, 0, 99);
                var source = new EncodeAudioSource(audioSource);
                if (nyConfigure.NoiseFilterEq)
                {
                    if (nyConfigure.Token.IsCancellationRequested)
                    {
                        throw new Quaneno.Util.FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                    }
                    Quaneno.Core.IProgressHandler progressHandler2 = new Quaneno.Core.RangeProgressHandler(progressHandler, progress, progress + 10);
                    progress += 10;
                    var configure2 = new AlgorithmConfigure(nyConfigure.Token);
                    configure2.ProgressChange += (progress2, state) => progressHandler2.ProgressChange(state.ProgressPercentage);
                    source.SampleDatas = Util.Algorithm.NoiseFilterEQ(source.SampleDatas, source.Format.SamplesPerSecond, Factory.VoiceEncodingNoiseFilterEqFactory.GetVoiceEncodingNoiseFilterEqDbList(Quaneno.Core.ChipSeries.NY_6X, nyConfigure.NoiseFilterEqValue), configure2);
                    if (nyConfigure.Token.IsCancellationRequested)
                    {
                        throw new Quaneno.Util.FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                    }
                }
                var encoder = new NY6.EncoderNy6_14Bit();
                var listBites = new List<byte>();
                // Starts as the factor's family. It is replaced in the mix branch by the fallback
                // play mode or MixMode, so callers learn which format the bytes are in.
                var factor = FactorMapping[nyConfigure.Factor];
                switch (factor)
                {
                    case Quaneno.Core.VoiceEncodingFactor.ADPCM4:
                        listBites.AddRange(encoder.Encode_SPI_ADPCM4_Bit(source.SampleDatas, new Quaneno.Core.RangeProgressHandler(progressHandler, progress, 100), cancellationToken: nyConfigure.Token));
                        break;
                    case Quaneno.Core.VoiceEncodingFactor.ADPCM5:
                        listBites.AddRange(encoder.Encode_SPI_ADPCM5_Bit(source.SampleDatas, new Quaneno.Core.RangeProgressHandler(progressHandler, progress, 100), cancellationToken: nyConfigure.Token));
                        break;
                    case Quaneno.Core.VoiceEncodingFactor.PCM:
                        listBites.AddRange(encoder.Encode_SPI_PCM(source.SampleDatas, new Quaneno.Core.RangeProgressHandler(progressHandler, progress, 100), nyConfigure.Token));
                        break;
                    case Quaneno.Core.VoiceEncodingFactor.MixMode:
                        // Uses the SPI variant of the mix encoder, and its own PCM and Bit5 size
                        // functions serve as the reference sizes.
                        var mixEncoder = new NY6.MixModeSPI_Encoder(this);
                        var splitData = mixEncoder.Encode(source, nyConfigure.Factor, nyConfigure.Token);
                        bool toPcm = false;
                        if (splitData.Count == 0)
                        {
                            toPcm = true;
                        }
                        else
                        {
                            int size = mixEncoder.GetTargetROMSize(ConvertToSplits(splitData));
                            // Same rule as in Encode_V6X: the three Bit5-style mix factors compare
                            // against PCM size, the rest against Bit5 size, and mixed output is
                            // kept only if strictly smaller.
                            if (nyConfigure.Factor == Quaneno.Core.VoiceEncodingFactor.MixBit5 || nyConfigure.Factor == Quaneno.Core.VoiceEncodingFactor.MixBit4As5 || nyConfigure.Factor == Quaneno.Core.VoiceEncodingFactor.MixBit4As5Pcm)
                            {
                                int buffer = mixEncoder.PCMTargetRomSize_SPI(source.SampleDatas.Length);
                                if (size >= buffer)
                                {
                                    toPcm = true;
                                }
                            }
                            else
                            {
                                int buffer = mixEncoder.Bit5TargetRomSize_SPI(source.SampleDatas.Length);
                                if (size >= buffer)
                                {
                                    toPcm = true;
                                }
                            }
                        }
                        if (toPcm)
                        {
                            factor = PlayMode[nyConfigure.Factor];
                            listBites.AddRange(PlayMode[nyConfigure.Factor] == Quaneno.Core.VoiceEncodingFactor.PCM ? encoder.Encode_SPI_PCM(source.SampleDatas, new Quaneno.Core.RangeProgressHandler(progressHandler, progress, 100), nyConfigure.Token) :
                                PlayMode[nyConfigure.Factor] == Quaneno.Core.VoiceEncodingFactor.ADPCM4 ? encoder.Encode_SPI_ADPCM4_Bit(source.SampleDatas, new Quaneno.Core.RangeProgressHandler(progressHandler, progress, 100), cancellationToken: nyConfigure.Token) :
                                encoder.Encode_SPI_ADPCM5_Bit(source.SampleDatas, new Quaneno.Core.RangeProgressHandler(progressHandler, progress, 100), cancellationToken: nyConfigure.Token));
                        }
                        else
                        {
                            factor = Quaneno.Core.VoiceEncodingFactor.MixMode;
                            listBites.AddRange(encoder.Encode_SPI_ADPCM_Bit(source.SampleDatas, splitData, source.Format.SamplesPerSecond, new Quaneno.Core.RangeProgressHandler(progressHandler, progress, 100), nyConfigure.Token));
                        }
                        break;
                }
                return new SPIEncodingResult(EncodingResultCode.OK, nyConfigure.FilePath)
                {
                    Data = listBites,
                    Factor = factor
                };
            }
            catch (Quaneno.Util.FaultException<EncodingResultCode> e1)
            {
                // Unlike Encode, no source is attached, and the file path is taken from configure,
                // which is the same object as nyConfigure.
                return new SPIEncodingResult(e1.Code, configure.FilePath, e1.InnerException, e1.Parameter);
            }
            catch (Exception e)
            {
                // Here the caught exception itself is attached, not its InnerException.
                return new SPIEncodingResult(nyConfigure.Token.IsCancellationRequested ? EncodingResultCode.CANCEL_ENCODING : EncodingResultCode.UNKNOWN_ERROR, nyConfigure.FilePath, e);
            }
            finally
            {
                // Reported on every exit, so the total progress reaches 100 even after failure or
                // cancellation.
                nyConfigure.TotalProgress.ProgressChange(100);
            }
        }
        #endregion

        #region Bundle
        /// <summary>
        /// Passes the generic file-based sizing in the base class two factories: one builds an
        /// NY6FileConfig from a read source, the other builds a sample-count config that keeps the
        /// factor and header flag.
        /// </summary>
        public override int GetTargetROMSize(IFileRomSizeConfig configure)
        {
            return base.GetTargetROMSize(configure as NY6FileRomSizeConfig, (Audio.Core.IRawAudioSource source, NY6FileRomSizeConfig config) =>
            {
                return new NY6FileConfig(source);
            }, (sampleCount, sampleRate, config) => new NY6SampleCountRomSizeConfig(sampleCount, config.Factor, config.HasHeader));
        }

        /// <summary>
        /// Returns -1 when the config is not NY6-specific. Otherwise it sizes by factor family and
        /// then adds 4 bytes when HasHeader is set; no QIO bytes are included.
        /// </summary>
        public override int GetTargetROMSize(ISampleCountRomSizeConfig configure)
        {
            var config2 = configure as NY6SampleCountRomSizeConfig;
            if (config2 == null)
            {
                return -1;
            }
            int size = 0;
            switch (FactorMapping[configure.Factor])
            {
                case Quaneno.Core.VoiceEncodingFactor.PCM:
                case Quaneno.Core.VoiceEncodingFactor.ADPCM5:
                case Quaneno.Core.VoiceEncodingFactor.ADPCM4:
                    size = GetTargetROMSize(configure.SampleCount, FactorMapping[configure.Factor]);
                    break;
                case Quaneno.Core.VoiceEncodingFactor.MixMode:
                    // Below 200 samples, mix factors are sized as their plain play mode. For
                    // example, 150 samples with MixBit15_1_30 are sized as ADPCM5.
                    if (configure.SampleCount < 200)
                    {
                        size = GetTargetROMSize(configure.SampleCount, PlayMode[configure.Factor]);
                    }
                    else
                    {
                        size = MixModeTargetRomSize(configure.SampleCount, configure.Factor);
                    }
                    break;
                default:
                    break;
            }
            size += config2.HasHeader ? 4 : 0;
            return size;
        }
        #endregion

        #region Direct
        /// <summary>
        /// Sizes only the three plain formats; any other factor, MixMode included, gives 0.
        /// </summary>
        public int GetTargetROMSize(int totalSampleCount, Quaneno.Core.VoiceEncodingFactor factor)
        {
            switch (factor)
            {
                case Quaneno.Core.VoiceEncodingFactor.ADPCM4:
                    return Bit4TargetRomSize(totalSampleCount);
                case Quaneno.Core.VoiceEncodingFactor.ADPCM5:
                    return Bit5TargetRomSize(totalSampleCount);
                case Quaneno.Core.VoiceEncodingFactor.PCM:
                    // Two bytes per sample plus one extra sample, so 1000 samples give 2002 bytes.
                    return (totalSampleCount + 1) * 2;
                default:
                    return 0;
            }
        }
        #endregion

        #region VerifyFileSupport
        /// <summary>
        /// Returns true or throws. The thrown exception's message is the text of the EncodingResult
        /// that VerifyFileSupportResult would have returned for the same failure.
        /// </summary>
        public override bool VerifyFileSupport(IFileConfig configure)
        {
            Audio.Core.IRawAudioSource audioSource = null;
            try
            {
                audioSource = ReadRawAudioSource(configure);
                IsQuanenoSupportedAudioFile(configure, audioSource);
                return true;
            }
            catch (Quaneno.Util.FaultException<EncodingResultCode> e1)
            {
                throw new Exception((audioSource == null ? new EncodingResult(e1.Code, configure.FilePath, e1.InnerException, e1.Parameter) : new EncodingResult(e1.Code, audioSource, null, e1.InnerException, e1.Parameter)).Message);
            }
            catch (Exception e)
            {
                // Failures that are not faults are all reported as UNKNOWN_FILE_TYPE.
                throw new Exception((audioSource == null ? new EncodingResult(EncodingResultCode.UNKNOWN_FILE_TYPE, configure.FilePath, e) : new EncodingResult(EncodingResultCode.UNKNOWN_FILE_TYPE, audioSource, null, e)).Message);
            }
        }

        /// <summary>
        /// Same checks as VerifyFileSupport, but the outcome comes back as a result code and not as
        /// an exception. Encode and SPI_Encode rely on this form.
        /// </summary>
        public override IEncodingResult VerifyFileSupportResult(IFileConfig configure)
        {
            Audio.Core.IRawAudioSource audioSource = null;
            try
            {
                audioSource = ReadRawAudioSource(configure);
                IsQuanenoSupportedAudioFile(configure, audioSource);
                return new EncodingResult(EncodingResultCode.OK, audioSource);
            }
            catch (Quaneno.Util.FaultException<EncodingResultCode> e1)
            {
                return audioSource == null ? new EncodingResult(e1.Code, configure.FilePath, e1.InnerException, e1.Parameter) : new EncodingResult(e1.Code, audioSource, null, e1.InnerException, e1.Parameter);
            }
            catch (Exception e)
            {
                return audioSource == null ? new EncodingResult(EncodingResultCode.UNKNOWN_FILE_TYPE, configure.FilePath, e) : new EncodingResult(EncodingResultCode.UNKNOWN_FILE_TYPE, audioSource, null, e);
            }
        }
        #endregion
        protected override void IsSupportedSampleRate(int sampleRate)
        {
            try
            {
                // Both limits are inclusive: 4000 and 44100 Hz pass, 3999 and 44101 fail. The
                // parameter pairs carry the limits as kHz strings.
                if (sampleRate < 4000 || sampleRate > 44100)
                {
                    throw new Quaneno.Util.FaultException<EncodingResultCode>(EncodingResultCode.NOT_SURPORT_SAMPLE_RATE, Tuple.Create("MINIMUM_SAMPLE_RATE", "4.0"), Tuple.Create("MAXIMUM_SAMPLE_RATE", "44.1"));
                }
            }
            catch (Exception e)
            {
                // This catch also catches the fault thrown just above, so the caller receives a
                // new fault with the same code whose inner exception is that first fault.
                throw new Quaneno.Util.FaultException<EncodingResultCode>(EncodingResultCode.NOT_SURPORT_SAMPLE_RATE, e, Tuple.Create("MINIMUM_SAMPLE_RATE", "4.0"), Tuple.Create("MAXIMUM_SAMPLE_RATE", "44.1"));
            }
        }

        #region SampleSize,calculateRomSize
        /// <summary>
        /// Rounds the sample count up to a multiple of 5, then adds 20 minus the remainder mod 20
        /// (a full 20 when already aligned), and returns 4 bytes per 5 samples.
        /// </summary>
        private int Bit4TargetRomSize(int totalSampleCount)
        {
            // For example, 1003 samples: remainder 3, so +2 gives 1005; 1005 mod 20 is 5, so +15
            // gives 1020; 1020 / 5 × 4 = 816 bytes. 1000 samples also reach 1020, and so 816.
            int warnSampleCount = totalSampleCount % 5;
            int sampleCountCalc = totalSampleCount;
            if (warnSampleCount != 0)
            {
                int val = 5 - warnSampleCount;
                sampleCountCalc += val;
            }
            int warnSampleCount2 = sampleCountCalc % 20;
            sampleCountCalc += (20 - warnSampleCount2);
            return (sampleCountCalc / 5) * 4;
        }

        /// <summary>
        /// Rounds up to an even count, then adds 16 minus the remainder mod 16 (a full 16 when
        /// already aligned), and returns that count as the byte size.
        /// </summary>
        private int Bit5TargetRomSize(int totalSampleCount)
        {
            int warn = (totalSampleCount % 2);
            int sampleCountCalc = totalSampleCount;
            if (warn != 0)
            {
                ++sampleCountCalc;
            }
            // For example, 1001 samples become 1002; 1002 mod 16 is 10, so +6 gives 1008 bytes.
            // 1008 samples would give 1024.
            int warn2 = sampleCountCalc % 16;
            sampleCountCalc += 16 - warn2;
            return sampleCountCalc;
        }

        /// <summary>
        /// Estimates mixed-mode size from the factor's TargetBitScale, divided by 500 and rounded
        /// up to an even byte count.
        /// </summary>
        private int MixModeTargetRomSize(int totalSampleCount, Quaneno.Core.VoiceEncodingFactor factor)
        {
            var encoder = new NY6.MixModeEncoder(this);
            var bitNum = encoder.ConstantCollection[factor].TargetBitScale;
            // For example, a scale of 3 with 1001 samples gives 3003 / 500 = 6.006, which rounds
            // up to 7 and is then raised to 8.
            int value = (int)Math.Ceiling(totalSampleCount * bitNum / 500.0);
            if (value % 2 != 0)
            {
                ++value;
            }
            return value;
        }
        #endregion

        /// <summary>
        /// Reduces each segment to its sample count and factor, in the original order, for the mix
        /// encoder's size estimate.
        /// </summary>
        private static List<Tuple<int, Quaneno.Core.VoiceEncodingFactor>> ConvertToSplits(IEnumerable<Tuple<Quaneno.Core.VoiceEncodingFactor, short[]>> splitData)
        {
            return splitData.Select(split => Tuple.Create(split.Item2.Length, split.Item1)).ToList();
        }
        /// <summary>
        /// Maps each user-facing factor to the encoding family that picks the encoder and sizing
        /// rule: PCM, ADPCM4, ADPCM5 or MixMode. PlayMode below has the same keys.
        /// </summary>
        private readonly Dictionary<Quaneno.Core.VoiceEncodingFactor, Quaneno.Core.VoiceEncodingFactor> FactorMapping = new Dictionary<Quaneno.Core.VoiceEncodingFactor, Quaneno.Core.VoiceEncodingFactor>()
            {
                {Quaneno.Core.VoiceEncodingFactor.PCM,Quaneno.Core.VoiceEncodingFactor.PCM},

                {Quaneno.Core.VoiceEncodingFactor.ADPCM4_High,Quaneno.Core.VoiceEncodingFactor.ADPCM4},
                {Quaneno.Core.VoiceEncodingFactor.MixBit16_1_29,Quaneno.Core.VoiceEncodingFactor.MixMode},
                {Quaneno.Core.VoiceEncodingFactor.MixBit16_1_37,Quaneno.Core.VoiceEncodingFactor.MixMode},
                {Quaneno.Core.VoiceEncodingFactor.MixBit16_1_74, Quaneno.Core.VoiceEncodingFactor.MixMode},
                {Quaneno.Core.VoiceEncodingFactor.MixBit16_1_83, Quaneno.Core.VoiceEncodingFactor.MixMode},
                {Quaneno.Core.VoiceEncodingFactor.MixBit15_1_16, Quaneno.Core.VoiceEncodingFactor.MixMode},
                {Quaneno.Core.VoiceEncodingFactor.MixBit15_1_30, Quaneno.Core.VoiceEncodingFactor.MixMode},
                {Quaneno.Core.VoiceEncodingFactor.MixBit15_1_33, Quaneno.Core.VoiceEncodingFactor.MixMode},

                {Quaneno.Core.VoiceEncodingFactor.ADPCM4, Quaneno.Core.VoiceEncodingFactor.ADPCM4},
                {Quaneno.Core.VoiceEncodingFactor.ADPCM5, Quaneno.Core.VoiceEncodingFactor.ADPCM5},
                {Quaneno.Core.VoiceEncodingFactor.Bit5HighFrequency, Quaneno.Core.VoiceEncodingFactor.ADPCM5},
                {Quaneno.Core.VoiceEncodingFactor.MixBit5, Quaneno.Core.VoiceEncodingFactor.MixMode},
                {Quaneno.Core.VoiceEncodingFactor.MixBit4As5, Quaneno.Core.VoiceEncodingFactor.MixMode},
                {Quaneno.Core.VoiceEncodingFactor.MixBit4As5Pcm, Quaneno.Core.VoiceEncodingFactor.MixMode},

            };

        /// <summary>
        /// Gives each factor the plain format it plays as. That format fills the header's mode
        /// field and is the fallback when mixed encoding is not smaller; for example, MixBit15_1_30
        /// plays as ADPCM5.
        /// </summary>
        private readonly Dictionary<Quaneno.Core.VoiceEncodingFactor, Quaneno.Core.VoiceEncodingFactor> PlayMode = new Dictionary<Quaneno.Core.VoiceEncodingFactor, Quaneno.Core.VoiceEncodingFactor>()
            {
                {Quaneno.Core.VoiceEncodingFactor.PCM,Quaneno.Core.VoiceEncodingFactor.PCM},

                {Quaneno.Core.VoiceEncodingFactor.ADPCM4_High,Quaneno.Core.VoiceEncodingFactor.ADPCM4},
                {Quaneno.Core.VoiceEncodingFactor.MixBit16_1_29,Quaneno.Core.VoiceEncodingFactor.ADPCM4},
                {Quaneno.Core.VoiceEncodingFactor.MixBit16_1_37,Quaneno.Core.VoiceEncodingFactor.ADPCM4},
                {Quaneno.Core.VoiceEncodingFactor.MixBit16_1_74, Quaneno.Core.VoiceEncodingFactor.ADPCM4},
                {Quaneno.Core.VoiceEncodingFactor.MixBit16_1_83, Quaneno.Core.VoiceEncodingFactor.ADPCM4},
                {Quaneno.Core.VoiceEncodingFactor.MixBit15_1_16, Quaneno.Core.VoiceEncodingFactor.ADPCM4},
                {Quaneno.Core.VoiceEncodingFactor.MixBit15_1_30, Quaneno.Core.VoiceEncodingFactor.ADPCM5},
                {Quaneno.Core.VoiceEncodingFactor.MixBit15_1_33, Quaneno.Core.VoiceEncodingFactor.ADPCM5},

                {Quaneno.Core.VoiceEncodingFactor.ADPCM4, Quaneno.Core.VoiceEncodingFactor.ADPCM4},
                {Quaneno.Core.VoiceEncodingFactor.ADPCM5, Quaneno.Core.VoiceEncodingFactor.ADPCM5},
                {Quaneno.Core.VoiceEncodingFactor.Bit5HighFrequency, Quaneno.Core.VoiceEncodingFactor.ADPCM5},
                {Quaneno.Core.VoiceEncodingFactor.MixBit5, Quaneno.Core.VoiceEncodingFactor.ADPCM5},
                {Quaneno.Core.VoiceEncodingFactor.MixBit4As5, Quaneno.Core.VoiceEncodingFactor.ADPCM5},
                {Quaneno.Core.VoiceEncodingFactor.MixBit4As5Pcm, Quaneno.Core.VoiceEncodingFactor.ADPCM5},
            };

        /// <summary>
        /// Translates between the four play modes and the code stored in the header's mode byte.
        /// </summary>
        private static class PlayModeConverter
        {
            private static readonly Dictionary<Quaneno.Core.VoiceEncodingFactor, byte> COLLECTION = new Dictionary<Quaneno.Core.VoiceEncodingFactor, byte>()
    {
        {Quaneno.Core.VoiceEncodingFactor.PCM,0x02 },
        {Quaneno.Core.VoiceEncodingFactor.ADPCM4,0x00 },
        {Quaneno.Core.VoiceEncodingFactor.ADPCM5,0x01 },
        {Quaneno.Core.VoiceEncodingFactor.MixMode,0x03 },
    };

            public static byte Convert(Quaneno.Core.VoiceEncodingFactor factor)
            {
                // A factor with no code gets 0x00, the same code as ADPCM4.
                return (byte)(COLLECTION.ContainsKey(factor) ? COLLECTION[factor] : 0x00);
            }

            /// <summary>
            /// Reverse lookup by code; a code with no match returns ADPCM4.
            /// </summary>
            public static Quaneno.Core.VoiceEncodingFactor Convert(byte value)
            {
                foreach (var item in COLLECTION)
                {
                    if (item.Value == value)
                    {
                        return item.Key;
                    }
                }
                return Quaneno.Core.VoiceEncodingFactor.ADPCM4;
            }
        }
    }
}
