/*
 * Encodes audio for the NXP_4096 chip into ADPCM (VNX), subband or CELP data, and estimates the
 * resulting ROM size without encoding. Every entry point first calls ReadRawAudioSource through
 * VerifyFileSupport or VerifyFileSupportResult. That call loads the source into the shared
 * RawAudioSource field, which all later steps read and sometimes modify in place. Encode can split
 * an NYW source into voice sections and can apply a noise filter EQ; it then dispatches on
 * TargetFileType and writes each encoded result as a .vnx file next to its audio. SPI_Encode runs
 * the same encoders but returns the bytes in memory. GetTargetROMSize turns sample counts into
 * byte estimates with one formula per algorithm.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Quaneno.Audio.Split;
using Quaneno.Audio.Core;
using Quaneno.Audio.Nyw;
using Quaneno.Audio.Encode.Util;
using Quaneno.Util;
using Quaneno.Core;
using NywSection = Quaneno.Audio.Nyw.NywSection;

namespace Quaneno.Audio.Encode
{
    /// <summary>
    /// Because the loaded source is kept in the inherited RawAudioSource field, one instance works
    /// on one source at a time, and each verify call replaces the previous source.
    /// </summary>
    class NXPVoiceEncoder : AbstractVoiceEncoder
    {
        /// <summary>
        /// Failures inside the try come back as an EncodingResult rather than an exception; only a
        /// configure of the wrong type escapes as an exception.
        /// </summary>
        public override IEncodingResult Encode(IEncodingConfigure iconfigure)
        {
            var configure = iconfigure as AbstractNXPEncodingConfigure;
            // This check sits outside the try, so a configure that is not an
            // AbstractNXPEncodingConfigure reaches the caller as a thrown Exception.
            if(configure==null)
            {
                throw new Exception ("set configure not support this function.");
            }
            try
            {
                //deal source
                var r = this.VerifyFileSupportResult(new NXPFileConfig(configure.FilePath, false));
                // VerifyFileSupportResult loads RawAudioSource as a side effect. A non-OK code is
                // rethrown as a FaultException so that the catch below builds the returned result
                // with that same code and inner exception.
                if (r.Code != EncodingResultCode.OK)
                {
                    if (r.Exception != null)
                    {
                        throw new FaultException<EncodingResultCode>(r.Code, r.Exception);
                    }
                    else
                    {
                        throw new FaultException<EncodingResultCode>(r.Code);
                    }
                }

                //deal 1: split convert and is a nyw file
                if(configure.Split)
                {
                    // When Split is set, the loaded source is cast to NywFile with no file type
                    // check. If the cast fails, the general catch reports VOICE_ENCODING_ERROR.
                    var nywFile = (NywFile)this.RawAudioSource;
                    // Only sections of type Voice are encoded; the other section types from Split
                    // are dropped.
                    var realVoiceFile = nywFile.Split().Where(file => file.Type == NywSection.SectionType.Voice);
                    var splitFile = new List<SplitSection>();
                    // Keeps the first section for each FilePath. The Where is evaluated lazily
                    // against splitFile while it grows, so sections with paths a, b, a yield a, b.
                    foreach (var file in realVoiceFile.Where(file => !splitFile.Any(thisSplitFile => thisSplitFile.FilePath == file.FilePath)))
                    {
                        splitFile.Add(file);
                    }

                    var allSize = 0;
                    foreach (var file in splitFile)
                    {
                        // Each encoder writes its .vnx beside the section's wav path, so that
                        // directory must exist before encoding.
                        if (!Directory.Exists(Path.GetDirectoryName(file.WavFile.FilePath)))
                        {
                            Directory.CreateDirectory(Path.GetDirectoryName(file.WavFile.FilePath));
                        }

                        // The EQ runs only for DB30 and replaces the section's samples in place
                        // before encoding.
                        if (configure.NoiseFilterEq == NoiseFilterEqType.DB30)
                        {
                            file.WavFile.SampleDatas = Algorithm.NoiseFilterEQ(file.WavFile.SampleDatas, (int)file.WavFile.Format.SamplesPerSecond, "NXP");
                        }

                        EncodingResult fileR;
                        // The as-casts give null when the concrete configure type does not match
                        // the target. The encoder method then fails, and the general catch turns
                        // that into VOICE_ENCODING_ERROR.
                        switch (configure.TargetFileType)
                        {
                            case TargetFileType.VNX:
                                fileR = this.Encode_VNX(file.WavFile,
                          configure as NXPEncodingConfigure);
                                break;
                            case TargetFileType.Subband:
                                fileR = this.Encode_Subband(file.WavFile,
                          configure as NXPSubbandEncodingConfigure);
                                break;
                            case TargetFileType.CELP:
                                fileR = this.Encode_Celp(file.WavFile,
                          configure as NXPCelpEncodingConfigure);
                                break;
                            default:
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.VOICE_ENCODING_ERROR);
                        }
                        // The first failing section ends the loop and its result is returned. The
                        // .vnx files already written for earlier sections are left in place.
                        if (fileR.Code != EncodingResultCode.OK)
                            return fileR;
                        else
                        {
                            // The total is the sum of encoded byte counts, so sections of 1200 and
                            // 800 bytes give 2000.
                            allSize += fileR.SizeInByte;
                        }
                    }
                    return new EncodingResult(EncodingResultCode.OK, RawAudioSource) { SizeInByte = allSize };
                }

                //deal 2: convert
                if (configure.NoiseFilterEq == NoiseFilterEqType.DB30)
                {
                    // Without splitting, the EQ overwrites the samples of the loaded source
                    // itself, so RawAudioSource stays filtered after this call.
                    this.RawAudioSource.SampleDatas = Algorithm.NoiseFilterEQ(this.RawAudioSource.SampleDatas, (int)this.RawAudioSource.Format.SamplesPerSecond, "NXP");
                }
                EncodingResult result;
                switch (configure.TargetFileType)
                {
                    case TargetFileType.VNX:
                        result = this.Encode_VNX(this.RawAudioSource,
                  configure as NXPEncodingConfigure);
                        break;
                    case TargetFileType.Subband:
                        result = this.Encode_Subband(this.RawAudioSource,
                  configure as NXPSubbandEncodingConfigure);
                        break;
                    case TargetFileType.CELP:
                        result = this.Encode_Celp(this.RawAudioSource,
                  configure as NXPCelpEncodingConfigure);
                        break;
                    default:
                        throw new FaultException<EncodingResultCode>(EncodingResultCode.VOICE_ENCODING_ERROR);
                }
                // A non-OK result is thrown as a plain Exception, so the caller receives
                // VOICE_ENCODING_ERROR rather than the encoder's own code.
                if (result.Code != EncodingResultCode.OK)
                    throw new Exception(result.Message);

                return result;
            }
            catch (FaultException<EncodingResultCode> ex)
            {
                // The result refers to the loaded source when one exists and falls back to the
                // configured path otherwise.
                if (this.RawAudioSource != null)
                {
                    return new EncodingResult(ex.Code, this.RawAudioSource, ex.InnerException);
                }
                else
                {
                    return new EncodingResult(ex.Code, configure.FilePath, ex.InnerException);
                }
            }
            catch (Exception e)
            {
                // Any other exception maps to VOICE_ENCODING_ERROR and passes on only that
                // exception's inner exception.
                if (this.RawAudioSource != null)
                {
                    return new EncodingResult(EncodingResultCode.VOICE_ENCODING_ERROR, this.RawAudioSource, e.InnerException);
                }
                else
                {
                    return new EncodingResult(EncodingResultCode.VOICE_ENCODING_ERROR, configure.FilePath, e.InnerException);
                }
            }
        }

        #region Encode
        /// <summary>
        /// Encodes with the subband algorithm. The denoise flag passed to the encoder is true
        /// unless NoiseFilterEq is None. Empty output counts as failure. SizeInByte reports the raw
        /// encoded length, not the size of the written file.
        /// </summary>
        private EncodingResult Encode_Subband(IRawAudioSource rawAudioSource,
          NXPSubbandEncodingConfigure configure)
        {
            var result = new EncodingResult(EncodingResultCode.OK, rawAudioSource);
            // 编码
            var encoder = new Encode.Core.NXP.Encoder_NXP();
            var encodedBytes = encoder.Encode_Subband(rawAudioSource, 
                configure.Factor, configure.NoiseFilterEq != NoiseFilterEqType.None).ToArray ();
            if (encodedBytes.Length == 0)
            {
                return new EncodingResult(EncodingResultCode.VOICE_ENCODING_ERROR, rawAudioSource);
            }

            // Swaps only the extension of the source path, so dir/a.wav becomes dir/a.vnx, and any
            // existing file there is written over by AudioManager.Write.
            string vnxFile = Path.ChangeExtension(rawAudioSource.FilePath, "vnx");
            // The encoded bytes are wrapped with an empty scale table and an empty extra byte
            // list.
            VnxFile vnx = new VnxFile(encodedBytes.ToList(), new Dictionary<ScaleType, Scale>(), new List<byte>());
            vnx.FileInfo.Factor = configure.Factor;
            vnx.FileInfo.Algorithm = VoiceEncodingAlgorithm.Subband_NXP_4096;
            vnx.FileInfo.HasQio = false;
            // The stored rate is the subband algorithm's target rate for the input rate, which can
            // differ from the source rate.
            vnx.FileInfo.SamplesPerSecond = VoiceEncodingAlgorithm.Subband_NXP_4096.GetTargetSampleRate(rawAudioSource.Format.SamplesPerSecond);
            vnx.FileInfo.QioUsedChannel = new List<int>();
            vnx.FileInfo.NoiseFilterEq = configure.NoiseFilterEq;
            AudioManager.Write(vnx, vnxFile);

            result.SizeInByte = encodedBytes.Length;
            return result;
        }

        /// <summary>
        /// Follows the same steps as Encode_Subband, except that the encoder receives no factor.
        /// </summary>
        private EncodingResult Encode_Celp(IRawAudioSource rawAudioSource,
          NXPCelpEncodingConfigure configure)
        {
            var result = new EncodingResult(EncodingResultCode.OK, rawAudioSource);
            // 编码
            var encoder = new Encode.Core.NXP.Encoder_NXP();
            var encodedBytes = encoder.Encode_Celp(rawAudioSource, configure.NoiseFilterEq != NoiseFilterEqType.None).ToArray ();
            if (encodedBytes.Length == 0)
            {
                return new EncodingResult(EncodingResultCode.VOICE_ENCODING_ERROR, rawAudioSource);
            }
            string vnxFile = Path.ChangeExtension(rawAudioSource.FilePath, "vnx");
            VnxFile vnx = new VnxFile(encodedBytes.ToList(), new Dictionary<ScaleType, Scale>(), new List<byte>());
            // For NXPCelpEncodingConfigure this stores NoneFactor, because that constructor always
            // passes it to the base class.
            vnx.FileInfo.Factor = configure.Factor;
            vnx.FileInfo.Algorithm = VoiceEncodingAlgorithm.CELP_NXP_4096;
            vnx.FileInfo.HasQio = false;
            vnx.FileInfo.SamplesPerSecond = VoiceEncodingAlgorithm.CELP_NXP_4096.GetTargetSampleRate(rawAudioSource.Format.SamplesPerSecond);
            vnx.FileInfo.QioUsedChannel = new List<int>();
            vnx.FileInfo.NoiseFilterEq = configure.NoiseFilterEq;
            AudioManager.Write(vnx, vnxFile);

            result.SizeInByte = encodedBytes.Length;
            return result;
        }

        /// <summary>
        /// ADPCM encoding, with the sample bit width and the factor passed to the encoder. On empty
        /// output the error result refers to the loaded source rather than the rawAudioSource
        /// argument.
        /// </summary>
        private EncodingResult Encode_VNX(IRawAudioSource rawAudioSource,
          NXPEncodingConfigure configure)
        {
            var result = new EncodingResult(EncodingResultCode.OK, rawAudioSource);
            var encoder = new Encode.Core.NXP.Encoder_NXP();
            var encodedBytes = encoder.Encode_VNX(rawAudioSource, configure.SmapleBit, configure.Factor, 
                configure.NoiseFilterEq != NoiseFilterEqType.None).ToArray();
            if (encodedBytes.Length == 0)
            {
                return new EncodingResult(EncodingResultCode.VOICE_ENCODING_ERROR, this.RawAudioSource);
            }

            string vnxFile = Path.ChangeExtension(rawAudioSource.FilePath, "vnx");
            VnxFile vnx = new VnxFile(encodedBytes.ToList(), new Dictionary<ScaleType, Scale>(), new List<byte>());
            vnx.FileInfo.Factor = configure.Factor;
            // Bit4 selects ADPCM_NXP_4096; any other SmapleBit value selects ADPCM_NXP_4096_8.
            vnx.FileInfo.Algorithm = configure.SmapleBit == SmapleBitType.Bit4 ? 
                VoiceEncodingAlgorithm.ADPCM_NXP_4096 : VoiceEncodingAlgorithm.ADPCM_NXP_4096_8;
            vnx.FileInfo.HasQio = false;
            // Unlike subband and CELP, ADPCM records the source sample rate unchanged.
            vnx.FileInfo.SamplesPerSecond = rawAudioSource.Format.SamplesPerSecond;
            vnx.FileInfo.QioUsedChannel = new List<int>();
            vnx.FileInfo.NoiseFilterEq = configure.NoiseFilterEq;
            AudioManager.Write(vnx, vnxFile);

            result.SizeInByte = encodedBytes.Length;
            return result;
        }
        #endregion

        #region SPI Encode
        /// <summary>
        /// The SPI variants encode the loaded source and return the bytes in Data. They write no
        /// file, skip the EQ preprocessing step, and always pass true as the encoder's denoise
        /// flag.
        /// </summary>
        private SPIEncodingResult Encode_Subband_SPI(NXPSPISubbandEncodingConfigure configure)
        {
            SPIEncodingResult result = new SPIEncodingResult(EncodingResultCode.OK, configure.FilePath);
            // 编码
            var encoder = new Encode.Core.NXP.Encoder_NXP();
            var encodedBytes = encoder.Encode_Subband(this.RawAudioSource, configure.Factor, true).ToArray ();
            if (encodedBytes.Length == 0)
            {
                return new SPIEncodingResult(EncodingResultCode.VOICE_ENCODING_ERROR, configure.FilePath);
            }

            result.Data = encodedBytes.ToList();
            return result;
        }

        /// <summary>
        /// NXPSPICelpEncodingConfigure is used only for its FilePath here; CELP takes no factor.
        /// </summary>
        private SPIEncodingResult Encode_Celp_SPI(NXPSPICelpEncodingConfigure configure)
        {
            SPIEncodingResult result = new SPIEncodingResult(EncodingResultCode.OK, configure.FilePath);
            // 编码
            var encoder = new Encode.Core.NXP.Encoder_NXP();
            var encodedBytes = encoder.Encode_Celp(this.RawAudioSource, true).ToArray();
            if (encodedBytes.Length == 0)
            {
                return new SPIEncodingResult(EncodingResultCode.VOICE_ENCODING_ERROR, configure.FilePath);
            }

            result.Data = encodedBytes.ToList();
            return result;
        }

        /// <summary>
        /// Uses the SmapleBit and Factor from the SPI ADPCM configure, which its constructor has
        /// already checked for support.
        /// </summary>
        private SPIEncodingResult Encode_VNX_SPI(NXPSPIEncodingConfigure configure)
        {
            SPIEncodingResult result = new SPIEncodingResult(EncodingResultCode.OK, configure.FilePath);
            var encoder = new Encode.Core.NXP.Encoder_NXP();
            var encodedBytes = encoder.Encode_VNX(this.RawAudioSource, configure.SmapleBit, configure.Factor, true).ToArray();
            if (encodedBytes.Length == 0)
            {
                return new SPIEncodingResult(EncodingResultCode.VOICE_ENCODING_ERROR, configure.FilePath);
            }

            result.Data = encodedBytes.ToList();
            return result;
        }

        /// <summary>
        /// VerifyFileSupport throws on an unsupported source, and the bare catch turns that, along
        /// with any other failure, into VOICE_ENCODING_ERROR. Specific verification codes do not
        /// reach the caller.
        /// </summary>
        public override IEncodingResult SPI_Encode(IEncodingConfigure iconfigure)
        {
            var configure = iconfigure as AbstractNXPSPIEncodingConfigure;
            if(configure==null)
            {
                // As in Encode, a configure of the wrong type throws from outside the try.
                throw new Exception ("set configure not support this function.");
            }
            try
            {
                //deal source
                this.VerifyFileSupport(new NXPFileConfig(configure.FilePath, false));

                //deal 2: convert
                SPIEncodingResult spiResult;
                switch (configure.TargetFileType)
                {
                    case TargetFileType.VNX:
                        spiResult = this.Encode_VNX_SPI(configure as NXPSPIEncodingConfigure);
                        break;
                    case TargetFileType.CELP:
                        spiResult = this.Encode_Celp_SPI(configure as NXPSPICelpEncodingConfigure);
                        break;
                    case TargetFileType.Subband:
                        spiResult = this.Encode_Subband_SPI(configure as NXPSPISubbandEncodingConfigure);
                        break;
                    default:
                         // An unmatched target type returns an error result directly instead of
                         // throwing.
                         return new SPIEncodingResult(EncodingResultCode.VOICE_ENCODING_ERROR, iconfigure.FilePath);

                }
                return spiResult;
            }
            catch
            {
                return new SPIEncodingResult(EncodingResultCode.VOICE_ENCODING_ERROR, iconfigure.FilePath);
            }
        }
        #endregion

        #region ROM Size
        /// <summary>
        /// Returns -1 for every failure rather than throwing. The estimate comes from sample counts
        /// alone, through the sample-count overload, and nothing is encoded.
        /// </summary>
        public override int GetTargetROMSize(IFileRomSizeConfig iFileRomSizeConfig)
        {
            var config = iFileRomSizeConfig as NXPFileRomSizeConfig;
            if (config == null)
            {
                return -1;
            }

            if (iFileRomSizeConfig.IsRawAudioSource)
            {
                // For a raw source, a split request combined with format-only reading is refused.
                // The raw source is also re-verified, which makes it the loaded RawAudioSource.
                if ((config.Split && config.IsReadFormat) || 
                    this.VerifyFileSupportResult(new NXPFileConfig(iFileRomSizeConfig.RawAudioSource)).Code != EncodingResultCode.OK)
                {
                    return -1;
                }
            }
            else
            {
                // A missing file is rejected before any read is attempted.
                if (!File.Exists(config.FilePath))
                {
                    return -1;
                }

                // Format-only reading is requested only when not splitting, because splitting
                // needs the NYW sample data to find the sections.
                if (this.VerifyFileSupportResult(new NXPFileConfig(config.FilePath, !config.Split && config.IsReadFormat)).Code != EncodingResultCode.OK)
                {
                    return -1;
                }
            }

            try
            {
                //deal 1: split convert and is a nyw file
                if (this.RawAudioSource.FileType == Quaneno.Core.New.FileType.NYW && config.Split)
                {
                    var nywFile = (NywFile)this.RawAudioSource;
                    var realVoiceFile = nywFile.Split().Where(file => file.Type == NywSection.SectionType.Voice);
                    var splitFile = new List<SplitSection>();
                    // The same first-per-path deduplication as in Encode, so the estimate counts
                    // the same sections that Encode would write.
                    foreach (var file in realVoiceFile.Where(file => !splitFile.Any(thisSplitFile => thisSplitFile.FilePath == file.FilePath)))
                    {
                        splitFile.Add(file);
                    }

                    // Each section is estimated with its own sample count and the whole source's
                    // sample rate, and the estimates are summed. Because every section adds its
                    // own 32, two sections give 64 in fixed bytes.
                    return splitFile.Sum(section => this.GetTargetROMSize(
                        new NXPSampleCountRomSizeConfig(section.SampleCount, config.Algorithm, config.Factor, this.RawAudioSource.Format.SamplesPerSecond)));
                }

                return this.GetTargetROMSize(
                       new NXPSampleCountRomSizeConfig(this.RawAudioSource.Format.SampleCount, config.Algorithm, config.Factor, this.RawAudioSource.Format.SamplesPerSecond));
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Each algorithm has its own formula, and every formula adds 32. An unknown algorithm or a
        /// config of the wrong type returns -1.
        /// </summary>
        public override int GetTargetROMSize(ISampleCountRomSizeConfig iSampleCountRomSizeConfig)
        {
            var config = iSampleCountRomSizeConfig as NXPSampleCountRomSizeConfig;
            if (config == null)
            {
                return -1;
            }

            switch (config.Algorithm)
            {
                case VoiceEncodingAlgorithm.ADPCM_NXP_4096:
                case VoiceEncodingAlgorithm.ADPCM_NXP_4096_8:
                    // The long cast keeps the product from overflowing int. With a base value of
                    // 32 and 16000 samples: 32*16000/8000 = 64, plus 32 gives 96.
                    return (int)((long)config.Algorithm.GetBaseBitRateValue(config.Factor) * config.SampleCount / 8000.0) + 32;
                case VoiceEncodingAlgorithm.Subband_NXP_4096:
                    // The rate is clamped to 12000..24000, so 44100 becomes 24000 and 8000 becomes
                    // 12000.
                    var sampleRate = config.SampleRate > 24000 ? 24000 : (config.SampleRate < 12000 ? 12000 : config.SampleRate);
                    // With a base value of 16000, 48000 samples and a clamped rate of 24000:
                    // 16000*48000/24000/8 = 4000, plus 32 gives 4032.
                    return (int)((double)((long)config.Algorithm.GetBaseBitRateValue(config.Factor) * config.SampleCount) / sampleRate / 8.0) + 32;
                case VoiceEncodingAlgorithm.CELP_NXP_4096:
                    // CELP ignores the factor and the rate, so 16000 samples give 16000*0.6/8 =
                    // 1200, plus 32 gives 1232.
                    return (int)(config.SampleCount * 0.6 / 8.0) + 32;
                default:
                    return -1;
            }
        }
        #endregion

        #region File support check method
        /// <summary>
        /// The throwing form of verification. Both failure paths rethrow a plain Exception carrying
        /// the message of the EncodingResult they would otherwise have returned. RawAudioSource
        /// stays loaded either way.
        /// </summary>
        public override bool VerifyFileSupport(IFileConfig iFileConfig)
        {
            try
            {
                this.ReadRawAudioSource(iFileConfig);
                this.IsQuanenoSupportedAudioFile();

                return true;
            }
            catch (FaultException<EncodingResultCode> ex)
            {
                throw new Exception(((this.RawAudioSource != null) ? new EncodingResult(ex.Code, this.RawAudioSource, ex.InnerException) : new EncodingResult(ex.Code, iFileConfig.FilePath, ex.InnerException)).Message);
            }
            catch (Exception e)
            {
                throw new Exception(((this.RawAudioSource != null) ? new EncodingResult(EncodingResultCode.UNKNOWN_FILE_TYPE, this.RawAudioSource, e) : new EncodingResult(EncodingResultCode.UNKNOWN_FILE_TYPE, iFileConfig.FilePath, e)).Message);
            }
        }

        /// <summary>
        /// The non-throwing form: a fault keeps its code, and any other exception becomes
        /// UNKNOWN_FILE_TYPE with that exception as inner.
        /// </summary>
        public override IEncodingResult VerifyFileSupportResult(IFileConfig iFileConfig)
        {
            try
            {
                this.ReadRawAudioSource(iFileConfig);
                this.IsQuanenoSupportedAudioFile();

                return new EncodingResult(EncodingResultCode.OK, this.RawAudioSource);
            }
            catch (FaultException<EncodingResultCode> ex)
            {
                if (this.RawAudioSource != null)
                {
                    return new EncodingResult(ex.Code, this.RawAudioSource, ex.InnerException);
                }
                else
                {
                    return new EncodingResult(ex.Code, iFileConfig.FilePath, ex.InnerException);
                }
            }
            catch (Exception e)
            {
                if (this.RawAudioSource != null)
                {
                    return new EncodingResult(EncodingResultCode.UNKNOWN_FILE_TYPE, this.RawAudioSource, e);
                }
                else
                {
                    return new EncodingResult(EncodingResultCode.UNKNOWN_FILE_TYPE, iFileConfig.FilePath, e);
                }
            }
        }

        /// <summary>
        /// Runs the base checks first and then requires at least 512 samples. Fault codes pass
        /// through unchanged, and any other exception becomes FILE_TYPE_ERR.
        /// </summary>
        protected override void IsQuanenoSupportedAudioFile()
        {
            try
            {
                base.IsQuanenoSupportedAudioFile();

                this.IsSupportedSampleCount(this.RawAudioSource.Format.SampleCount);
            }
            catch (FaultException<EncodingResultCode> e)
            {
                throw new FaultException<EncodingResultCode>(e.Code, e.InnerException);
            }
            catch (Exception e)
            {
                throw new FaultException<EncodingResultCode>(EncodingResultCode.FILE_TYPE_ERR, e);
            }
        }

        /// <summary>
        /// Accepts 4000 through 44100 inclusive. The exception thrown inside is caught by its own
        /// catch and rethrown wrapped, so the caller always sees NOT_SURPORT_SAMPLE_RATE.
        /// </summary>
        protected override void IsSupportedSampleRate(int sampleRate)
        {
            try
            {
                if (sampleRate < 4000 || sampleRate > 44100)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.NOT_SURPORT_SAMPLE_RATE);
                }
            }
            catch (Exception e)
            {
                throw new FaultException<EncodingResultCode>(EncodingResultCode.NOT_SURPORT_SAMPLE_RATE, e);
            }
        }

        /// <summary>
        /// A count of 511 fails with SHORT_SAMPLE_512 and 512 passes. As with the rate check, the
        /// inner fault is rethrown wrapped under the same code.
        /// </summary>
        private void IsSupportedSampleCount(int sampleCount)
        {
            try
            {
                if (sampleCount < 512)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.SHORT_SAMPLE_512);
                }
            }
            catch (Exception e)
            {
                throw new FaultException<EncodingResultCode>(EncodingResultCode.SHORT_SAMPLE_512, e);
            }
        }
        #endregion
    }
}
