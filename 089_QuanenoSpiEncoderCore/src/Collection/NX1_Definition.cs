using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Audio.Decode;
using Quaneno.Audio.Encode;
using Quaneno.Audio.Encode.Util;
using Quaneno.Core;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.SpiEncoder.Core.Rules;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;

namespace Quaneno.SpiEncoder.Core.Collection
{
    #region . NX1 .
    /// <summary>
    /// NX1 family: voices are encoded by algorithm (sub-band, CELP, μ-law, ADM or ADPCM/PCM), with
    /// QIO channels, loop and the global voice configuration of the project.
    /// </summary>
    internal class NX1_Definition : IChipSeriesDefinition
    {
        public IOption InformationOptions(RulesTable ruleTable)
        {
            return new NX1InformationOption(ruleTable);
        }

        /// <summary>
        /// Each read builds a new tree, like the other families.
        /// </summary>
        public OptionTree OptionTree
        {
            get
            {
                return new OptionTree_NX1();
            }
        }

        public CollectionText OptionText
        {
            get
            {
                return new CollectionText_NX1();
            }
        }

        /// <summary>
        /// The series of the default NX1 body, the same series the information options start
        /// with.
        /// </summary>
        public ChipSeries InitialICBody
        {
            get
            {
                return MaskRomManager.GetBody(OptionFactory.NX1_DEFAULT_BODY).Series;
            }
        }

        public ChipFamily ChipFamily
        {
            get
            {
                return ChipFamily.NX1;
            }
        }

        public string FullName
        {
            get
            {
                return typeof(NX1Option).FullName;
            }
        }

        /// <summary>
        /// Key of everything the encoded data depends on: file, write time, algorithm, factor,
        /// bandwidth, noise filter (with the optimizer only while it is on), QIO, loop and the
        /// global voice configuration. Empty when the section has no NX1 option.
        /// </summary>
        public string Record(Voice_Section section, string voiceEncodingConfig)
        {
            var option = section.Options.GetOption<NX1Option>();
            if (option != null)
                return $"{section.Path}-{section.LastWriteTime}-{option.Algorithm.Value}-{option.Factor.Value}-{option.SubbandBandwidth.Value}"
                    + $"-{section.NoiseFilter.Value}-{(section.NoiseFilter.Value ? section.Optimizer.Value : NoiseFilterEqOptimizerType.Reserve)}"
                    + $"-{section.QIONumber.Enabled}-{section.QIONumber.Value}-{section.Loop.Enabled && section.Loop.Value}-{voiceEncodingConfig}";

            return string.Empty;
        }

        public IBinFileGenerate BinGenerate
        {
            get
            {
                return new NX1BinFileGenerater();
            }
        }

        public IOption<Voice_Section> Option(Voice_Section section, RulesTable ruleTable)
        {
            return new NX1Option(section, ruleTable);
        }

        public Abstract_SpiEncoderProjectReader ProjectReader
        {
            get
            {
                return new NX1_SpiEncoderProjectReader();
            }
        }

        public Abstract_SpiEncoderProjectWriter ProjectWriter
        {
            get
            {
                return new NX1_SpiEncoderProjectWriter();
            }
        }

        public RulesTable RulesTable(SpiEncoderProject project)
        {
            return new RulesTable_NX1(project);
        }

        public Abstract_ProjectHelper ProjectHelper(SpiEncoderProject project)
        {
            return new NX1_Base_ProjectHelper(project);
        }

        public AbstractDemoWriter DemoWriter
        {
            get
            {
                return new NX1DemoWriter();
            }
        }

        /// <summary>
        /// Same cache-first flow as the other families: a cached raw source is used, a newly read
        /// raw source is cached, any other source is checked by path.
        /// </summary>
        public IFileConfig VoiceFileSupportConfig(string filePath)
        {
            IFileConfig fileConfig;
            var fileSourceRecord = EncodeFactory.AudioSourceRecord.Search(filePath);
            if (fileSourceRecord.Item2 != null) {
                fileConfig = new NX1FileConfig(fileSourceRecord.Item2.Source, true);
            } else {
                var audiFile = AudioManager.Read(filePath, new AudioReadConfigure(null, new CancellationToken()));
                if (audiFile.AudioSource is IRawAudioSource rawAudioSource) {
                    fileConfig = new NX1FileConfig(rawAudioSource, true);
                    EncodeFactory.AudioSourceRecord.Add(fileSourceRecord.Item1, rawAudioSource);
                } else {
                    fileConfig = new NX1FileConfig(filePath, true, true);
                }
            }
            return fileConfig;
        }

        /// <summary>
        /// NX1 sections take exactly their encoded size.
        /// </summary>
        public int VoiceSectionRomSize(int encodeRomSize)
        {
            return encodeRomSize;
        }

        public int MidiSectionRomSize(int encodeRomSize)
        {
            return encodeRomSize;
        }

        /// <summary>
        /// Returns null when the section has no NX1 option. A cached raw source is preferred over
        /// the path. QIO uses the channels 0 to QIONumber-1 when the algorithm supports it.
        /// </summary>
        public IEncodingConfigure GenerateEncodingConfigure(Voice_Section section, CancellationToken cancellationToken)
        {
            var option = section.Options.GetOption<NX1Option>();
            if (option == null)
                return null;

            IRawAudioSource source = EncodeFactory.AudioSourceRecord.Search(section.Path).Item2?.Source;
            var algorithm = option.Algorithm.Value;
            var factor = option.Factor.Value;
            var noiseFilter = section.NoiseFilter.Value;
            var optimizer = section.Optimizer.Value;
            var bandwidth = option.SubbandBandwidth.Value;
            var loop = section.Loop.Enabled && section.Loop.Value;
            var enableQio = section.QIONumber.Enabled && section.QIONumber.Value != ChModeTypes.ChMode0 && EncodeFactory.NX1_SUPPORT_QIO_ALGORITHM.Contains(algorithm);
            var ioUsedChannel = enableQio ? Enumerable.Range(0, (int)section.QIONumber.Value).ToList() : null;
            var globalConfigure = GlobalVoiceEncodingConfigure(section);

            switch (algorithm)
            {
                case VoiceEncodingAlgorithm.Subband:
                    return source != null
                        ? new NX1SpiSubbandEncodingConfigure(source, factor, noiseFilter, optimizer, bandwidth, enableQio, ioUsedChannel, enableQio, loop, cancellationToken, globalConfigure)
                        : new NX1SpiSubbandEncodingConfigure(section.Path, factor, noiseFilter, optimizer, bandwidth, enableQio, ioUsedChannel, enableQio, loop, cancellationToken, globalConfigure);
                case VoiceEncodingAlgorithm.Subband2:
                    return source != null
                        ? new NX1SpiSubband2EncodingConfigure(source, factor, noiseFilter, optimizer, bandwidth, enableQio, ioUsedChannel, enableQio, loop, cancellationToken, globalConfigure)
                        : new NX1SpiSubband2EncodingConfigure(section.Path, factor, noiseFilter, optimizer, bandwidth, enableQio, ioUsedChannel, enableQio, loop, cancellationToken, globalConfigure);
                case VoiceEncodingAlgorithm.CELP:
                    return source != null
                        ? new NX1SpiCelpEncodingConfigure(source, noiseFilter, optimizer, cancellationToken, globalConfigure)
                        : new NX1SpiCelpEncodingConfigure(section.Path, noiseFilter, optimizer, cancellationToken, globalConfigure);
                case VoiceEncodingAlgorithm.M_LAW:
                    return source != null
                        ? new NX1SpiULawEncodingConfigure(source, noiseFilter, optimizer, cancellationToken, globalConfigure)
                        : new NX1SpiULawEncodingConfigure(section.Path, noiseFilter, optimizer, cancellationToken, globalConfigure);
                case VoiceEncodingAlgorithm.ADM4:
                case VoiceEncodingAlgorithm.ADM5:
                    var admBit = algorithm == VoiceEncodingAlgorithm.ADM5 ? SampleBitType.Bit5 : SampleBitType.Bit4;
                    return source != null
                        ? new NX1SpiADMEncodingConfigure(source, admBit, factor, noiseFilter, optimizer, enableQio, ioUsedChannel, enableQio, cancellationToken, globalConfigure)
                        : new NX1SpiADMEncodingConfigure(section.Path, admBit, factor, noiseFilter, optimizer, enableQio, ioUsedChannel, enableQio, cancellationToken, globalConfigure);
                default:
                    var sampleBit = SampleBit(algorithm);
                    return source != null
                        ? new NX1SpiEncodingConfigure(source, sampleBit, factor, noiseFilter, optimizer, enableQio, ioUsedChannel, enableQio, cancellationToken, globalConfigure)
                        : new NX1SpiEncodingConfigure(section.Path, sampleBit, factor, noiseFilter, optimizer, enableQio, ioUsedChannel, enableQio, cancellationToken, globalConfigure);
            }
        }

        /// <summary>
        /// Sample depth of the ADPCM and PCM algorithms; ADPCM uses 4 bits.
        /// </summary>
        private static SampleBitType SampleBit(VoiceEncodingAlgorithm algorithm)
        {
            switch (algorithm)
            {
                case VoiceEncodingAlgorithm.ADPCM5:
                    return SampleBitType.Bit5;
                case VoiceEncodingAlgorithm.PCM8:
                    return SampleBitType.Bit8;
                case VoiceEncodingAlgorithm.PCM:
                    return SampleBitType.Bit16;
                default:
                    return SampleBitType.Bit4;
            }
        }

        /// <summary>
        /// The project's voice configuration when one is set, else the data of its global NX1
        /// voice settings; the same text the encoding record is built from.
        /// </summary>
        private static byte[] GlobalVoiceEncodingConfigure(Voice_Section section)
        {
            var option = section.Sections.Option;
            return string.IsNullOrEmpty(option.VoiceConfig.Value)
                ? VoiceConfigService.GenerateGlobalVoiceEncodingConfigData(new[] { option.NX1GlobalVoiceEncodingConfigure })
                : Encoding.UTF8.GetBytes(option.VoiceConfig.Value);
        }

        /// <summary>
        /// Returns null when the section has no NX1 option.
        /// </summary>
        public IDecodingConfigure GenerateDencodingConfigure(Voice_Section section)
        {
            var option = section.Options.GetOption<NX1Option>();
            if (option != null)
                return new NX1RawDataDecodingConfigure(section.Record.Data, option.Algorithm.Value);

            return null;
        }

        /// <summary>
        /// NX1 keeps all 16 bits of a sample.
        /// </summary>
        public int VoiceOutputMask
        {
            get
            {
                return 0xFFFF;
            }
        }
    }
    #endregion
}
