/*
 * Base for voice encoders that loads a raw audio source, checks that it is 16-bit mono PCM within
 * a sample-rate range, and breaks multi-section sources into voice sections. ReadRawAudioSource
 * gets the source either from the configuration or by reading the file, and it throws a
 * FaultException carrying an EncodingResultCode when it fails. SplitEncode runs a caller-supplied
 * encoder on each voice section under one shared progress provider and adds up the sizes. The
 * generic GetTargetROMSize turns a file configuration into sample-count size queries, which the
 * abstract overload answers, and it returns -1 instead of throwing for most failures.
 */
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode.Util;
using Quaneno.Audio.Nyw;
using Quaneno.Audio.Split;
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Speech.AudioFormat;

namespace Quaneno.Audio.Encode
{
    internal abstract class AbstractVoiceEncoder : IVoiceEncoder
    {
        public abstract IEncodingResult Encode(IEncodingConfigure configure);

        public abstract IEncodingResult SPI_Encode(IEncodingConfigure configure);

        public abstract int GetTargetROMSize(IFileRomSizeConfig configure);

        public abstract int GetTargetROMSize(ISampleCountRomSizeConfig configure);

        public abstract bool VerifyFileSupport(IFileConfig configure);

        public abstract IEncodingResult VerifyFileSupportResult(IFileConfig configure);

        /// <summary>
        /// Uses RawAudioSource when IsRawAudioSource is set, and otherwise reads FilePath. A failed
        /// read throws with the reader's own result code. A read result that is not an
        /// IRawAudioSource becomes null and is reported as UNKNOWN_FILE_TYPE.
        /// </summary>
        protected IRawAudioSource ReadRawAudioSource(IAudioSourceConfigure configure)
        {
                IRawAudioSource source;
            if(!configure.IsRawAudioSource)
            {
                // The cast gives null when the configuration does not implement IFileConfig, and
                // that null is passed to the reader as it is.
                var readResult = AudioManager.Read(configure.FilePath, new AudioReadConfigure(configure as IFileConfig, default));
                if (!readResult.IsReadOk)
                {
                    throw new FaultException<EncodingResultCode>(readResult.Code);
                }
                source = readResult.AudioSource as IRawAudioSource;
            }
            else
            {
                source = configure.RawAudioSource;
            }

            if(source == null)
            {
                throw new FaultException<EncodingResultCode>(EncodingResultCode.UNKNOWN_FILE_TYPE);
            }
            return source;
        }

        /// <summary>
        /// Runs the four format checks in order, so the first failing property decides the code:
        /// for example, a stereo 8-bit file reports NOT_MONO. A FaultException from a check is
        /// wrapped again, and any other exception becomes FILE_TYPE_ERR.
        /// </summary>
        protected virtual void IsQuanenoSupportedAudioFile(IFileConfig configure, IRawAudioSource source)
        {
            try
            {
                IsSupportedPcmFormat(source.Format.EncodingFormat);
                IsSupportedNumberChannel(source.Format.ChannelCount);
                IsSupportedBitPerSample(source.Format.BitsPerSample);
                IsSupportedSampleRate(source.Format.SamplesPerSecond);
            }
            catch(FaultException<EncodingResultCode> ex)
            {
                throw new FaultException<EncodingResultCode>(ex);
            }
            catch(Exception ex)
            {
                throw new FaultException<EncodingResultCode>(EncodingResultCode.FILE_TYPE_ERR, ex);
            }
        }


        /// <summary>
        /// Each check throws and then catches its own fault inside the try block, so the exception
        /// that leaves the method keeps the same code and carries the first fault as its inner
        /// exception.
        /// </summary>
        protected virtual void IsSupportedPcmFormat(EncodingFormat encoding)
        {
            try
            {
                if (encoding != EncodingFormat.Pcm)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.NOT_PCM_FILE);
                }
            }
            catch(Exception ex)
            {
                throw new FaultException<EncodingResultCode>(EncodingResultCode.NOT_PCM_FILE, ex);
            }
        }

        protected virtual void IsSupportedNumberChannel(int channels)
        {
            try
            {
                if (channels != 1)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.NOT_MONO);
                }
            }
            catch(Exception ex)
            {
                throw new FaultException<EncodingResultCode>(EncodingResultCode.NOT_MONO, ex);
            }
        }

        protected virtual void IsSupportedBitPerSample(int bitsPerSample)
        {
            try
            {
                if (bitsPerSample != 16)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.NOT_16BIT);
                }
            }
            catch(Exception ex)
            {
                throw new FaultException<EncodingResultCode>(EncodingResultCode.NOT_16BIT, ex);
            }
        }

        /// <summary>
        /// Accepts 3800 to 44100 Hz inclusive, so 8000 and 44100 pass and 48000 fails. The limits
        /// are also attached in kHz as the MINIMUM_SAMPLE_RATE and MAXIMUM_SAMPLE_RATE parameters.
        /// </summary>
        protected virtual void IsSupportedSampleRate(int sampleRate)
        {
            try
            {
                if (sampleRate < 3800 || sampleRate > 44100)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.NOT_SURPORT_SAMPLE_RATE,
                        Tuple.Create("MINIMUM_SAMPLE_RATE", "3.8"),
                        Tuple.Create("MAXIMUM_SAMPLE_RATE", "44.1"));
                }
            }
            catch(Exception ex)
            {
                throw new FaultException<EncodingResultCode>(EncodingResultCode.NOT_SURPORT_SAMPLE_RATE, ex,
                        Tuple.Create("MINIMUM_SAMPLE_RATE", "3.8"),
                        Tuple.Create("MAXIMUM_SAMPLE_RATE", "44.1"));
            }
        }

        /// <summary>
        /// Casts the source to NywFile, so any other source type throws InvalidCastException. Only
        /// Voice sections are kept. The query runs lazily inside the foreach, so each Any call sees
        /// the sections added so far, and a later section whose FilePath matches an earlier one is
        /// skipped.
        /// </summary>
        protected List<SplitSection> GenerateSplitSections(IRawAudioSource source)
        {
            List<SplitSection> sections = new List<SplitSection>();

            foreach (var file in ((NywFile)source).Split().Where( file => file.Type ==  SectionType.Voice)
                .Select(file => new
                {
                    file,
                    hasSplitFile = sections.Any(thisSplitFile => thisSplitFile.FilePath == file.FilePath)
                })
                .Where(a => !a.hasSplitFile)
                .Select(a => a.file))
            {
                sections.Add(file);
            }

            return sections;

        }
        protected AbstractVoiceEncoder()
        {

        }

        /// <summary>
        /// Encodes each voice section's WavFile with encodeFunction, and gives each call its own
        /// handler from a MultiTaskProgressProvider sized to the section count. The first result
        /// that is not OK is returned as it is, and later sections are not encoded. Otherwise
        /// SizeInByte is the sum of the section sizes: for example, 1200 and 800 bytes give 2000.
        /// </summary>
        protected EncodingResult SplitEncode<T>(IRawAudioSource source, T targetConfigure, Quaneno.Core.IProgressHandler handler, Func<EncodeAudioSource, T, Quaneno.Core.IProgressHandler,EncodingResult> encodeFunction)
        {
            var splits = GenerateSplitSections(source);

            int totalSize = 0;

            Dictionary<IRawAudioSource, IEncodedSource> encodeResult = new Dictionary<IRawAudioSource, IEncodedSource>();

            var generator = new Quaneno.Core.MultiTaskProgressProvider(splits.Count(), handler);

            foreach (var wavFile in splits.Select(item => item.WavFile))
            {
                var encoded = encodeFunction(new EncodeAudioSource(wavFile), targetConfigure, generator.CreateWrapperHandlerForTask());

                if(encoded.Code != EncodingResultCode.OK)
                {
                    return encoded;
                }

                totalSize += encoded.SizeInByte;

                // Each entry whose key is not yet in encodeResult is stored under this section's
                // wavFile.
                foreach(var info in encoded.EncodeInfo.Where(info => !encodeResult.ContainsKey(info.Key)))
                {
                    encodeResult.Add(wavFile, info.Value);
                }
            }

            return new EncodingResult(EncodingResultCode.OK, source, encodeResult, null)
            {
                SizeInByte = totalSize
            };
        }

        /// <summary>
        /// Returns -1 for a null configuration, for a raw source asked for with both Split and
        /// IsReadFormat, for a missing file, for a file that VerifyFileSupport rejects, and for any
        /// exception inside the size calculation. Exceptions from ReadRawAudioSource are outside
        /// the try block and propagate.
        /// </summary>
        protected int GetTargetROMSize<T>(T configure, 
            Func<IRawAudioSource, T, IFileConfig> generateFileConfigure,
            Func<int, int, T, ISampleCountRomSizeConfig> generateSampleCountRomSizeConfigure,
            Func<IRawAudioSource, T, int> telrevanCalculate = null) where T : IFileRomSizeConfig
        {
            if(configure == null)
            {
                return -1;
            }
            if(configure.IsRawAudioSource)
            {
                if(configure.Split && configure.IsReadFormat)
                {
                    return -1;
                }
            }
            else
            {
                if (!File.Exists(configure.FilePath))
                {
                    return -1;
                }
            }

            var source = ReadRawAudioSource((IAudioSourceConfigure)configure);

            if(!VerifyFileSupport(generateFileConfigure(source, configure)))
            {
                return -1;
            }

            try
            {
                // A split Nyws source adds up per-section sizes, each worked out from that
                // section's sample count at the source sample rate. A Nyw source uses
                // telrevanCalculate when one is supplied. Anything else is sized from the whole
                // source's sample count.
                if(source.FileType == FileType.Nyws && configure.Split)
                {
                    return GenerateSplitSections(source).Sum(section => GetTargetROMSize(generateSampleCountRomSizeConfigure(section.SampleCount, source.Format.SamplesPerSecond, configure)));
                }
                else if (source.FileType == FileType.Nyw && telrevanCalculate != null)
                {
                    return telrevanCalculate(source, configure);
                }
                else
                {
                    return GetTargetROMSize(generateSampleCountRomSizeConfigure(source.Format.SampleCount, source.Format.SamplesPerSecond, configure));
                }
            }
            catch
            {
                return -1;
            }
            
        }
    }
}
