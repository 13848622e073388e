/*
 * Loads audio files from disk into read results and turns them into AudioModel entries carrying
 * encoder defaults. ReadAudioList calls ReadAudio for each path and collects failures in a message
 * dictionary keyed by path. ReadAudio checks that the file exists and has a known extension before
 * handing it to AudioManager.Read. AudioSourceConvertToModel dispatches on the option's algorithm
 * and builds one model per source through NewNx1AudioModel; every branch except CELP then applies
 * the option's Loop setting. Default bandwidth, factor and bit rate come from Rule lookups driven
 * by the sample rate, and the static converters translate between the GUI enums and the audio
 * library's enums.
 */
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode;
using Quaneno.Audio.Encode.Util;
using Quaneno.Bin.UpdateableResource.Enum;
using Quaneno.Bin.UpdateableResource.Utils;
using Quaneno.Core;
using Quaneno.Gui.UpdateableResource.Enum;
using LanguageType = Quaneno.Gui.UpdateableResource.Enum.LanguageType;
using Quaneno.Gui.UpdateableResource.Model;
using Quaneno.Gui.UpdateableResource.Model.AudioOption;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;

namespace Quaneno.Gui.UpdateableResource.Service
{
    internal class AudioService
    {
        /// <summary>
        /// A path that fails does not appear in the returned list; its message goes into
        /// messageDictionary under that path instead. Dictionary.Add throws when the key already
        /// exists, so a failing path listed twice, or one already in the dictionary, raises
        /// ArgumentException.
        /// </summary>
        public List<AudioSourceResult> ReadAudioList(ref Dictionary<string, string> messageDictionary,List<string> filePaths)
        {
            List<AudioSourceResult> resultAudioList = new List<AudioSourceResult>();
            foreach (var filePath in filePaths)
            {
                var message = string.Empty;
                // The lambda captures the failure text; message stays empty when ReadAudio
                // succeeds, since callBack is only invoked on failure.
                var result = ReadAudio(m => message = m, filePath);
                if (result is null)
                {
                    messageDictionary.Add(filePath, message);
                    continue;
                }
                resultAudioList.Add(result);
            }
            return resultAudioList;
        }

        /// <summary>
        /// Checks run in a fixed order: missing file, then unknown extension, then reader failure.
        /// Each failure reports a message through callBack and returns null. isReadFormatOnly is
        /// passed through as the reader's IsReadFormat flag.
        /// </summary>
        public AudioSourceResult ReadAudio(Action<string> callBack, string path, bool isReadFormatOnly = false)
        {
            // Failure text comes from the resource dictionary for the current thread's culture.
            // UDRUiM0009 is used for a missing file and UDRUiM0010 for an unsupported extension,
            // each formatted with the path.
            LanguageType languageType = WpfLanguageService.ConvertLanguage(System.Threading.Thread.CurrentThread.CurrentCulture.Name);
            var resourceDictionary = new WpfLanguageService().GetResourceDictionary(languageType, "/Quaneno.Gui.UpdateableResource;component/Language", "NYUDRUIMessage");
            string filePath = path;

            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
            {
                string notFoundMessage = string.Format(resourceDictionary["UDRUiM0009"].ToString(), filePath);
                callBack(notFoundMessage);
                return null;
            }
            // The type is decided only by the extension, ignoring case. For example, "clip.WAV"
            // gives Wave. A path with no extension gives an empty string and so UnKnow.
            var audioType = ConvertAudioType(System.IO.Path.GetExtension(filePath));
            if (audioType == AudioType.UnKnow)
            {
                string unSUPPORTEDAUDIOMessage = string.Format(resourceDictionary["UDRUiM0010"].ToString(), filePath);

                callBack(unSUPPORTEDAUDIOMessage);
                return null;
            }
            // After the UnKnow check, ConvertFileType always hits one of its named cases, so its
            // -1 fallback is not reached from here.
            var fileType = ConvertFileType(audioType);

            var audioSourceResult = AudioManager.Read(filePath, new AudioReadConfigure(null, default(CancellationToken)) { IsReadFormat = isReadFormatOnly, FileType = fileType });
            if (!audioSourceResult.IsReadOk)
            {
                callBack(audioSourceResult.Message);
                return null;
            }
            return audioSourceResult;
        }

        #region Convert
        /// <summary>
        /// Any value other than the four listed, including UnKnow, comes back as FileType cast from
        /// -1 rather than throwing.
        /// </summary>
        public static FileType ConvertFileType(Enum.AudioType type)
        {
            switch (type)
            {
                case Enum.AudioType.Mp3: return FileType.Mp3;
                case Enum.AudioType.Wave: return FileType.Wav;
                case Enum.AudioType.Telrevan: return FileType.Telrevan;
                case Enum.AudioType.Nyw: return FileType.Nyw;
                default: return (FileType)(-1);
            }
        }

        /// <summary>
        /// The extension must include the leading dot, as Path.GetExtension returns it. A null
        /// argument throws on ToLower.
        /// </summary>
        public static AudioType ConvertAudioType(string extension)
        {
            switch (extension.ToLower())
            {
                case ".mp3": return AudioType.Mp3;
                case ".wav": return AudioType.Wave;
                case ".nyw": return AudioType.Nyw;
                case ".telrevan": return AudioType.Telrevan;
                default: return AudioType.UnKnow;
            }
        }

        /// <summary>
        /// Inverse of the extension mapping, returning the dotted lowercase form. UnKnow and any
        /// other value give an empty string.
        /// </summary>
        public static string ConvertAudioString(AudioType type)
        {
            switch (type)
            {
                case AudioType.Wave: return ".wav";
                case AudioType.Mp3: return ".mp3";
                case AudioType.Telrevan: return ".telrevan";
                case AudioType.Nyw: return ".nyw";
                default: return string.Empty;
            }
        }

        /// <summary>
        /// RIFF is named but falls through to UnKnow like any unmapped type.
        /// </summary>
        public static AudioType ConvertAudioType(FileType type)
        {
            switch (type)
            {
                case FileType.Wav: return AudioType.Wave;
                case FileType.Mp3: return AudioType.Mp3;
                case FileType.Telrevan: return AudioType.Telrevan;
                case FileType.Nyw: return AudioType.Nyw;
                case FileType.RIFF:
                default: return AudioType.UnKnow;
            }
        }

        /// <summary>
        /// These one-line wrappers forward to AudioUtility unchanged; the overloads pair up as
        /// conversions in each direction.
        /// </summary>
        public static VoiceEncodingAlgorithm ConvertAlgorithmType(AlgorithmType type) => AudioUtility.ConvertAlgorithmType(type);

        public static BandwidthType ConvertBandwidthType(VoiceEncodingBandwidth type) => AudioUtility.ConvertBandwidthType(type);
        public static VoiceEncodingBandwidth ConvertBandwidthType(BandwidthType type) => AudioUtility.ConvertBandwidthType(type);

        public static VoiceEncodingFactor ConvertFactorType(FactorType type) => AudioUtility.ConvertFactorType(type);
        public static FactorType ConvertFactorType(VoiceEncodingFactor type) => AudioUtility.ConvertFactorType(type);

        public static int ConverQioNumberType(QioNumberType qioNumberType) => AudioUtility.ConverQioNumberType(qioNumberType);
        public static QioNumberType ConverQioNumberType(int qioNumber) => AudioUtility.ConverQioNumberType(qioNumber);

        public static NoiseFilterEqOptimizerType ConvertOptimizerType(OptimizerType optimizerType) => AudioUtility.ConvertOptimizerType(optimizerType);

        /// <summary>
        /// Keeps only bandwidths whose Rule flag is true for this sample rate, converts each one,
        /// then reverses Rule's enumeration order. For example, Rule entries A:true, B:false,
        /// C:true give [C, A].
        /// </summary>
        public static List<BandwidthType> GetSupportSubbandBandwidthList(int sampleRate)
        {
            List<BandwidthType> result = new List<BandwidthType>();
            var supportList = Rule.SupportSubbandBandwidth(sampleRate);
            foreach (var item in supportList)
            {
                if (item.Value)
                {
                    var type = ConvertBandwidthType(item.Key);
                    result.Add(type);
                }
            }
            result.Reverse();
            return result;
        }

        /// <summary>
        /// Uses the same filter-then-reverse pattern on factors, but leaves them in the library
        /// enum so the bit-rate lookup can key on them directly.
        /// </summary>
        private static List<VoiceEncodingFactor> GetSupportSubbandFactorList(VoiceEncodingBandwidth bandwidth)
        {
            var supportdList = Rule.SupportSubbandFactor(bandwidth);
            List<VoiceEncodingFactor> result = new List<VoiceEncodingFactor>();
            foreach (var item in supportdList)
            {
                if (item.Value)
                {
                    result.Add(item.Key);
                }
            }
            result.Reverse();
            return result;
        }

        /// <summary>
        /// Factors without an entry in NX1SubbandBitRate are skipped. The remaining factors are
        /// added in the reversed order produced by GetSupportSubbandFactorList.
        /// </summary>
        public static Dictionary<FactorType, long> GetSupportSubbandBitRateDictionary(BandwidthType bandwidth)
        {
            Dictionary<FactorType, long> result = new Dictionary<FactorType, long>();
            var supportfactorList = GetSupportSubbandFactorList(ConvertBandwidthType(bandwidth));

            foreach (var item in supportfactorList)
            {
                if (Rule.NX1SubbandBitRate.ContainsKey(item))
                {
                    var bitRate = Rule.NX1SubbandBitRate[item];

                    var factorType = ConvertFactorType(item);

                    result.Add(factorType, bitRate);
                }
            }

            return result;
        }

        public static VoiceEncodingBandwidth GetSupportBandwidth(int sampleRate)
        {
            return Rule.GetNX1SubbandRecommendBandwidth(sampleRate);
        }


        /// <summary>
        /// Algorithms not listed return an empty list. Each helper except CELP reads Loop through
        /// an as-cast. The option must therefore be a SubbandDefaultOptionModel for Subband1/2 and
        /// an AdpcmDefaultOptionModel for ADM, ADPCM and PCM, or the cast gives null and reading
        /// Loop throws once any model exists.
        /// </summary>
        public List<AudioModel> AudioSourceConvertToModel(List<AudioSourceResult> resultAudioList, IAlgorithmDefaultOption option)
        {
            var result = new List<AudioModel>();
            switch (option.Algorithm)
            {
                case AlgorithmType.ADM5:
                case AlgorithmType.ADM4:
                    result = Adm4And5AudioList(resultAudioList, option);
                    break;
                case AlgorithmType.ADPCM4:
                case AlgorithmType.ADPCM5:
                    result = Adpcm4And5AudioList(resultAudioList, option);
                    break;
                case AlgorithmType.CELP:
                    result = CelpAudioList(resultAudioList, option);
                    break;
                case AlgorithmType.PCM:
                    result = PcmAudioList(resultAudioList, option);
                    break;
                case AlgorithmType.Subband1:
                case AlgorithmType.Subband2:
                    result = SubbandAudioList(resultAudioList, option);
                    break;
            }

            return result;
        }
        private List<AudioModel> SubbandAudioList(List<AudioSourceResult> audioSourceResults, IAlgorithmDefaultOption option)
        {
            var result = Nx1AudioModelList(audioSourceResults, option);

            // A non-subband option yields null here, which only throws inside the loop below, so
            // an empty source list still returns normally.
            SubbandDefaultOptionModel subbandDefaultOption = option as SubbandDefaultOptionModel;

            foreach (var item in result)
            {
                item.Loop = subbandDefaultOption.Loop;
                // Looping audio with the noise filter on always gets the Negative3 optimizer, overriding
                // the optimizer taken from the option.
                if (item.IsNoiseFilter && item.Loop)
                {
                    item.Optimizer = OptimizerType.Negative3;
                }
            }

            return result;
        }
        /// <summary>
        /// ADM shares the ADPCM option model and the same rule that forces Negative3 for looping
        /// audio with the noise filter on.
        /// </summary>
        private List<AudioModel> Adm4And5AudioList(List<AudioSourceResult> audioSourceResults, IAlgorithmDefaultOption option)
        {
            var result = Nx1AudioModelList(audioSourceResults, option);
            AdpcmDefaultOptionModel adpcmDefaultOption = option as AdpcmDefaultOptionModel;
            foreach (var item in result)
            {
                item.Loop = adpcmDefaultOption.Loop;
                if (item.IsNoiseFilter && item.Loop)
                {
                    item.Optimizer = OptimizerType.Negative3;
                }
            }
            return result;
        }

        private List<AudioModel> Adpcm4And5AudioList(List<AudioSourceResult> audioSourceResults, IAlgorithmDefaultOption option)
        {
            var result = Nx1AudioModelList(audioSourceResults, option);
            AdpcmDefaultOptionModel adpcmDefaultOption = option as AdpcmDefaultOptionModel;
            foreach (var item in result)
            {
                item.Loop = adpcmDefaultOption.Loop;
                if (item.IsNoiseFilter && item.Loop)
                {
                    item.Optimizer = OptimizerType.Negative3;
                }
            }
            return result;
        }

        private List<AudioModel> PcmAudioList(List<AudioSourceResult> audioSourceResults, IAlgorithmDefaultOption option)
        {
            var result = Nx1AudioModelList(audioSourceResults, option);
            AdpcmDefaultOptionModel adpcmDefaultOption = option as AdpcmDefaultOptionModel;
            foreach (var item in result)
            {
                item.Loop = adpcmDefaultOption.Loop;
                if (item.IsNoiseFilter && item.Loop)
                {
                    item.Optimizer = OptimizerType.Negative3;
                }
            }
            return result;
        }

        /// <summary>
        /// CELP models keep their default Loop and the optimizer taken from the option unchanged.
        /// </summary>
        private List<AudioModel> CelpAudioList(List<AudioSourceResult> audioSourceResults, IAlgorithmDefaultOption option)
        {
            var result = Nx1AudioModelList(audioSourceResults, option);

            return result;
        }

        /// <summary>
        /// Produces one model per source, in source order. The defaults for each model are computed
        /// from that source's own sample rate.
        /// </summary>
        private List<AudioModel> Nx1AudioModelList(List<AudioSourceResult> audioSourceResults, IAlgorithmDefaultOption option)
        {
            var result = new List<AudioModel>();
            foreach (var item in audioSourceResults)
            {
                result.Add(NewNx1AudioModel(item, option));
            }

            return result;
        }


        /// <summary>
        /// Public wrappers convert the GUI enums to library enums, ask Rule for the recommendation,
        /// and convert the answer back.
        /// </summary>
        public static BandwidthType GetDefaultBandwidthType(int sampleRate)
        {
            return ConvertBandwidthType(GetDefaultBandwidth(sampleRate));
        }

        public static FactorType GetDefaultFactorType(AlgorithmType algorithm, BandwidthType bandwidth)
        {
            var audioAlgorithm = ConvertAlgorithmType(algorithm);
            var voiceEncodingBandwidth = ConvertBandwidthType(bandwidth);
            var factor = GetDefaultFactor(audioAlgorithm, voiceEncodingBandwidth);
            return ConvertFactorType(factor);
        }
        public static long GetDefaultBitRateType(AlgorithmType algorithm, FactorType factor, int sampleRate)
        {
            var audioAlgorithm = ConvertAlgorithmType(algorithm);
            var audioFactor = ConvertFactorType(factor);
            return GetDefaultBitRate(audioAlgorithm, audioFactor, sampleRate);
        }

        static VoiceEncodingBandwidth GetDefaultBandwidth(int sampleRate)
        {
            return Rule.GetNX1SubbandRecommendBandwidth(sampleRate);
        }
        static VoiceEncodingFactor GetDefaultFactor(VoiceEncodingAlgorithm algorithm, VoiceEncodingBandwidth bandwidth)
        {
            return Rule.GetNX1AlgorithmRecommendFactor(algorithm, bandwidth);
        }

        /// <summary>
        /// Any exception from Rule for this algorithm, factor and sample rate is turned into a bit
        /// rate of -1.
        /// </summary>
        static long GetDefaultBitRate(VoiceEncodingAlgorithm algorithm, VoiceEncodingFactor factor, int sampleRate)
        {
            try
            {
                return Rule.GetNX1BitRateValue(algorithm, factor, sampleRate);
            }
            catch (Exception ex)
            {
                return -1;
            }
        }
        /// <summary>
        /// Unpacks only the settings shared by all algorithms; Loop is applied later by the
        /// per-algorithm helpers.
        /// </summary>
        public AudioModel NewNx1AudioModel(AudioSourceResult audioResult, IAlgorithmDefaultOption option)
        {
            var defaultOption = option;
            return NewNx1AudioModel(audioResult, defaultOption.Algorithm, defaultOption.IsNoiseFilter, defaultOption.Optimizer, defaultOption.IsAlignment, defaultOption.Padding);
        }


        /// <summary>
        /// The source must be an AbstractRawAudioSource, otherwise the cast gives null and reading
        /// Format throws. Defaults are chained: the sample rate gives the recommended bandwidth,
        /// bandwidth plus algorithm give the factor, and factor plus sample rate give the bit rate.
        /// </summary>
        public AudioModel NewNx1AudioModel(AudioSourceResult audioResult, AlgorithmType algorithm, bool isNoiseFilter, OptimizerType optimizer, bool isAlignment, int padding)
        {
            var alogorithmType = ConvertAlgorithmType(algorithm);

            //取得AudioModel時用到的資料
            //Format取得 
            AbstractRawAudioSource abstractRawAudioSource = audioResult.AudioSource as AbstractRawAudioSource;
            //SampleRate			
            int sampleRate = (abstractRawAudioSource as AbstractRawAudioSource).Format.SamplesPerSecond;
            //Bandwidth可用的bandwidth
            var defaultBandwidth = GetDefaultBandwidth(sampleRate);
            //取得Factor預設
            var defaultfactor = GetDefaultFactor(alogorithmType, defaultBandwidth);
            // This may be -1 when Rule throws, and that value is stored as the model's BitRate as
            // is.
            var defaultBitRate = GetDefaultBitRate(alogorithmType, defaultfactor, sampleRate);

            // Only TELREVAN files carry a sync count; every other source, or a TELREVAN file without file
            // info, uses 32.
            var syncDta = (byte)((abstractRawAudioSource as TelrevanFile)?.FileInfo?.SyncCount ?? 32);
            // TELREVAN marks are never offered; other types support marks only when the source has at
            // least one.
            bool isSupportMark = IsSupportMark(abstractRawAudioSource.FileType, abstractRawAudioSource.Marks.Count);

            // Mark always starts false and Exists true. Padding is kept only when alignment is on
            // and is otherwise 0. SampleData is copied into a new list by ToList.
            var result = new AudioModel
            {
                FilePath = abstractRawAudioSource.FilePath,
                AudioType = ConvertAudioType(abstractRawAudioSource.FileType),
                Algorithm = algorithm,
                SampleRate = sampleRate,
                Bandwidth = ConvertBandwidthType(defaultBandwidth),
                Factor = ConvertFactorType(defaultfactor),
                BitRate = defaultBitRate,
                IsNoiseFilter = isNoiseFilter,
                Optimizer = optimizer,
                QioNumber = ConverQioNumberType(syncDta),
                Exists = true,
                SampleData = abstractRawAudioSource.SampleDatas.ToList(),
                IsSupportMark = isSupportMark,
                Mark = false,
                IsAlignment = isAlignment,
                Padding = isAlignment==true? padding:0
            };

            // Time is the duration in milliseconds, rounded. For example, 44100 samples at 22050
            // Hz gives 2000. Any exception here is swallowed, leaving Time at its initial value.
            try
            {
                int time = (int)Math.Round(abstractRawAudioSource.Format.SampleCount / (double)abstractRawAudioSource.Format.SamplesPerSecond * 1000);
                result.Time = time;
            }
            catch(Exception ex)
            {
            }
            return result;
        }

        public static bool IsSupportMark(FileType fileType, int markCount)
        {
            if(fileType == FileType.Telrevan)
            {
                return false;
            }
            return markCount > 0;
        }
        #endregion

    }
}
