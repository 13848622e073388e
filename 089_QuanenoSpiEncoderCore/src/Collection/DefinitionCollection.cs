/*
 * Builds the lookup tables of allowed option values and the per-chip-family definitions that the
 * encoder core picks from. OptionTree maps each ItemType to an array of allowed values, fills them
 * in its constructor, and hands out typed copies through GetItems. DefinitionCollection maps a
 * ChipSeries to its IChipSeriesDefinition and resolves display text for option values. Each
 * definition acts as a factory whose object-returning members build a new instance on every call.
 * The voice file config and encoding configure methods first look up
 * EncodeFactory.AudioSourceRecord, and when a file read yields a raw audio source they add it so
 * later calls for that path can reuse it.
 */
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Audio.Decode;
using Quaneno.Audio.Encode;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html;
using Quaneno.Core;
using Quaneno.Globalization;
using Quaneno.QFile;
using Quaneno.SpiEncoder.Core.Factory;
using MessageFactory = Quaneno.SpiEncoder.Core.Factory.MessageFactory;
using Quaneno.SpiEncoder.Core.Rules;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Quaneno.Signal;

namespace Quaneno.SpiEncoder.Core.Collection
{
    #region . OptionTree .
    /// <summary>
    /// Values are stored boxed as object, so a caller must know the element type of a key to read
    /// it back. Several keys are given the very same array instance, so changing an element through
    /// one key changes it for every key that shares that array.
    /// </summary>
    internal class OptionTree : Dictionary<ItemType, object[]>
    {
        /// <summary>
        /// The constructor creates this dictionary empty.
        /// </summary>
        protected internal ChipSeriesOptionTree ChipSeriesOptionTree { get; protected set; }

        internal OptionTree()
        {
            ChipSeriesOptionTree = new ChipSeriesOptionTree();
            this[ItemType.ICBody] = new object[] { ChipSeries.NY6, ChipSeries.VALRATRA, ChipSeries.NX1 };
            this[ItemType.SPIFlashSize] = new object[] { SPIFlashSize.Unlimited, SPIFlashSize.M512, SPIFlashSize.M256, SPIFlashSize.M128, SPIFlashSize.M64, SPIFlashSize.M32, SPIFlashSize.M16, SPIFlashSize.M8, SPIFlashSize.M4, SPIFlashSize.M2 };

            // These limit keys hold a one-element array with a number instead of a list of
            // choices, so GetItems<int>(ItemType.MAXSectionCount) returns { 3000 }.
            this[ItemType.MAXSectionCount] = new object[] { 3000 };
            this[ItemType.MAXSentenceCount] = new object[] { 3000 };
            this[ItemType.MAXStepCount] = new object[] { 3000 };

            this[ItemType.SectionPlaySpeed] = new object[] { PlaySpeed.Hz15625, PlaySpeed.Hz7812 };
            // PlaySpeed and SectionPlaySpeed share one array, so both offer the same two speeds in
            // the same order.
            this[ItemType.PlaySpeed] = this[ItemType.SectionPlaySpeed];
            this[ItemType.Factor] = new object[] { VoiceEncodingFactor.Factor_1p0, VoiceEncodingFactor.Factor_0p9, VoiceEncodingFactor.Factor_0p8, VoiceEncodingFactor.Factor_0p7, VoiceEncodingFactor.Factor_0p6, VoiceEncodingFactor.Factor_0p5, VoiceEncodingFactor.Factor_0p4, VoiceEncodingFactor.Factor_0p3, VoiceEncodingFactor.Factor_0p2, VoiceEncodingFactor.Factor_0p1, VoiceEncodingFactor.Factor_1p2, VoiceEncodingFactor.Factor_1p3, VoiceEncodingFactor.Factor_1p4 };
            this[ItemType.FactorNY6] = new object[] { VoiceEncodingFactor.Factor_1p0, VoiceEncodingFactor.NY6_Factor_0p1, VoiceEncodingFactor.NY6_Factor_0p0 };
            this[ItemType.FactorVALRATRA] = new object[] { VoiceEncodingFactor.VALRATRA_Factor_0p0, VoiceEncodingFactor.VALRATRA_Factor_1p0, VoiceEncodingFactor.VALRATRA_Factor_2p0 };
            this[ItemType.FactorNX1] = new object[] { VoiceEncodingFactor.NX1_Factor_0p0, VoiceEncodingFactor.NX1_Factor_0p1, VoiceEncodingFactor.NX1_Factor_0p2, VoiceEncodingFactor.NX1_Factor_0p3, VoiceEncodingFactor.Factor_0p9, VoiceEncodingFactor.Factor_0p8, VoiceEncodingFactor.Factor_0p7, VoiceEncodingFactor.Factor_0p6, VoiceEncodingFactor.Factor_0p5, VoiceEncodingFactor.Factor_0p4, VoiceEncodingFactor.Factor_0p3, VoiceEncodingFactor.Factor_0p2, VoiceEncodingFactor.Factor_0p1, VoiceEncodingFactor.Factor_1p2, VoiceEncodingFactor.Factor_1p3, VoiceEncodingFactor.Factor_1p4, VoiceEncodingFactor.NX1_Factor_1p0, VoiceEncodingFactor.NX1_Factor_1p1, VoiceEncodingFactor.NX1_Factor_1p2 };
            this[ItemType.Algorithm] = new object[] { VoiceEncodingAlgorithm.IMA_ADPCM, VoiceEncodingAlgorithm.Cluster_ADPCM, VoiceEncodingAlgorithm.Float_ADPCM, VoiceEncodingAlgorithm.Float_ADPCM_LPFree, VoiceEncodingAlgorithm.ZX_ADPCM_Pplus, VoiceEncodingAlgorithm.ZX_ADPCM_Pminus, VoiceEncodingAlgorithm.ZeroCross_ADPCM, VoiceEncodingAlgorithm.SA6_7 };

            this[ItemType.Optimizer] = new object[] { NoiseFilterEqOptimizerType.NoOptimize, NoiseFilterEqOptimizerType.EqOptimize_IV1, NoiseFilterEqOptimizerType.EqOptimize_IV2, NoiseFilterEqOptimizerType.EqOptimize_IO, NoiseFilterEqOptimizerType.EqOptimize_PSO_IV1, NoiseFilterEqOptimizerType.EqOptimize_PSO_IV2, NoiseFilterEqOptimizerType.EqOptimize_PSO_IO };

            this[ItemType.TimeBase] = new object[] { TimeBaseType.SU1000, TimeBaseType.SU250, TimeBaseType.SU63 };

            // Like the count limits above, these keys each hold a single int, and GetItems<int>
            // yields a one-element array.
            this[ItemType.MaxMute] = new object[] { 0x7FFFFFF };
            this[ItemType.MaxMark] = new object[] { 0xFF };
            this[ItemType.MaxAlignment] = new object[] { 0x20000 };
            this[ItemType.MaxPadding] = new object[] { 0x20000 };

            this[ItemType.VRRAMSaving] = new object[] { SwitchType.Disable, SwitchType.Enable };
            this[ItemType.VRAdapt] = new object[] { SwitchType.Disable, SwitchType.Enable };
            this[ItemType.DemoExport] = new object[] { ExportTypes.WithBinFile, ExportTypes.WithoutBinFile };
            this[ItemType.Bandwidth] = new object[] { VoiceEncodingBandwidth.Bandwidth_16000, VoiceEncodingBandwidth.Bandwidth_14000, VoiceEncodingBandwidth.Bandwidth_12000, VoiceEncodingBandwidth.Bandwidth_10000, VoiceEncodingBandwidth.Bandwidth_8000, VoiceEncodingBandwidth.Bandwidth_7600, VoiceEncodingBandwidth.Bandwidth_7200, VoiceEncodingBandwidth.Bandwidth_6800, VoiceEncodingBandwidth.Bandwidth_6400, VoiceEncodingBandwidth.Bandwidth_6000, VoiceEncodingBandwidth.Bandwidth_5600, VoiceEncodingBandwidth.Bandwidth_5200, VoiceEncodingBandwidth.Bandwidth_4800, VoiceEncodingBandwidth.Bandwidth_4400, VoiceEncodingBandwidth.Bandwidth_4000 };
            this[ItemType.BitRate] = new object[] { BitRateTypes.K32000, BitRateTypes.K28000, BitRateTypes.K24000, BitRateTypes.K20000, BitRateTypes.K16000, BitRateTypes.K15200, BitRateTypes.K14400, BitRateTypes.K13600, BitRateTypes.K12800, BitRateTypes.K12000, BitRateTypes.K11200, BitRateTypes.K10400, BitRateTypes.K9600, BitRateTypes.K8800, BitRateTypes.K8000, BitRateTypes.K7200, BitRateTypes.K6500, BitRateTypes.K5500, BitRateTypes.K4500 };
            this[ItemType.VoiceSectionAlignment] = new object[] { AlignmentTypes.Zero, AlignmentTypes.Sector, AlignmentTypes.Block };
            // The action, MIDI, LED strip and user-defined alignment keys share the voice
            // alignment array.
            this[ItemType.ActionSectionAlignment] = this[ItemType.VoiceSectionAlignment];
            this[ItemType.MidiSectionAlignment] = this[ItemType.VoiceSectionAlignment];
            this[ItemType.LEDStripSectionAlignment] = this[ItemType.VoiceSectionAlignment];
            // The Cyberon voice recognition alignment list gets its own array, which starts with
            // Four instead of Zero.
            this[ItemType.CyberonVoiceRecognitionSectionAlignment] = new object[] { AlignmentTypes.Four, AlignmentTypes.Sector, AlignmentTypes.Block };
            this[ItemType.UserDefinedSectionAlignment] = this[ItemType.VoiceSectionAlignment];
            // All six section padding keys point at this one array.
            this[ItemType.VoiceSectionPadding] = new object[] { PaddingTypes.Padding0, PaddingTypes.Padding512, PaddingTypes.Padding1024, PaddingTypes.Padding1536, PaddingTypes.Padding2048, PaddingTypes.Padding2560, PaddingTypes.Padding3072, PaddingTypes.Padding3584, PaddingTypes.Padding4096, PaddingTypes.Padding4608, PaddingTypes.Padding5120, PaddingTypes.Padding5632, PaddingTypes.Padding6144, PaddingTypes.Padding7168, PaddingTypes.Padding8912, PaddingTypes.Padding9216, PaddingTypes.Padding10240, PaddingTypes.Padding11264, PaddingTypes.Padding12288 };
            this[ItemType.ActionSectionPadding] = this[ItemType.VoiceSectionPadding];
            this[ItemType.MidiSectionPadding] = this[ItemType.VoiceSectionPadding];
            this[ItemType.LEDStripSectionPadding] = this[ItemType.VoiceSectionPadding];
            this[ItemType.CyberonVoiceRecognitionSectionPadding] = this[ItemType.VoiceSectionPadding];
            this[ItemType.UserDefinedSectionPadding] = this[ItemType.VoiceSectionPadding];
            this[ItemType.DemoVoltageSupply] = new object[] { VoltageType.V3p0, VoltageType.V2p1, VoltageType.V1p5, VoltageType.V1p2 };
            this[ItemType.QIONumber] = new object[] { ChModeTypes.ChMode0, ChModeTypes.ChMode1, ChModeTypes.ChMode2, ChModeTypes.ChMode3, ChModeTypes.ChMode4, ChModeTypes.ChMode5, ChModeTypes.ChMode6, ChModeTypes.ChMode7, ChModeTypes.ChMode8, ChModeTypes.ChMode9, ChModeTypes.ChMode10, ChModeTypes.ChMode11, ChModeTypes.ChMode12, ChModeTypes.ChMode13, ChModeTypes.ChMode14, ChModeTypes.ChMode15, ChModeTypes.ChMode16, ChModeTypes.ChMode20, ChModeTypes.ChMode24, ChModeTypes.ChMode28, ChModeTypes.ChMode32 };
            this[ItemType.DemoSpeaker] = new object[] { SpeakerTypes.Ohm4, SpeakerTypes.Ohm8, SpeakerTypes.Ohm16 };
            this[ItemType.DemoSPIAccessMode] = new object[] { SPIFlashModeType.Quad, SPIFlashModeType.Dual };

            this[ItemType.Format] = new object[] { ActionEncodingLEDStripFormat.LEDStrip1, ActionEncodingLEDStripFormat.LEDStrip2, ActionEncodingLEDStripFormat.LEDStrip3 };
            this[ItemType.FileColorOrder] = new object[] { ActionEncodingColorOrder.RGB, ActionEncodingColorOrder.RBG, ActionEncodingColorOrder.GRB, ActionEncodingColorOrder.GBR, ActionEncodingColorOrder.BRG, ActionEncodingColorOrder.BGR };

        }

        /// <summary>
        /// Copies the stored values into a new T[] by unboxing each element, so a caller can change
        /// the result without touching the tree. For SPIFlashSize this gives a 10-element array
        /// that starts with Unlimited. Unboxing needs the exact stored type, so asking for a type
        /// other than the boxed one throws InvalidCastException.
        /// </summary>
        public T[] GetItems<T>(ItemType type)
        {
            // The check avoids the KeyNotFoundException that the dictionary indexer throws for an
            // absent key.
            if (ContainsKey(type) == true)
            {
                var res = new T[this[type].Length];
                for (var index = 0; index < this[type].Length; index++)
                    res[index] = (T)this[type][index];

                return res;
            }

            // An absent key yields null, not an empty array, so callers must test for null.
            return null;
        }

    }

    /// <summary>
    /// A dictionary from ChipSeries to OptionTree whose constructor adds no entries.
    /// </summary>
    internal class ChipSeriesOptionTree : Dictionary<ChipSeries, OptionTree>
    {
        public ChipSeriesOptionTree()
        {
        }
    }
    #endregion

    #region . ICollectiondFactory .
    #region . DefinitionCollection .
    /// <summary>
    /// Holds one definition per chip family. Only NY6, VALRATRA and NX1 are added, and the NX1
    /// definition is not shown here.
    /// </summary>
    internal class DefinitionCollection : Dictionary<ChipSeries, IChipSeriesDefinition>
    {
        /// <summary>
        /// The three definition objects are built once per collection, yet their object-returning
        /// members still build fresh objects on each call.
        /// </summary>
        internal DefinitionCollection()
            : base()
        {
            this[ChipSeries.NY6] = new NY6_Definition();
            this[ChipSeries.VALRATRA] = new VALRATRA_Definition();
            this[ChipSeries.NX1] = new NX1_Definition();
        }

        /// <summary>
        /// Resolves display text in three steps: the registered definition's own CollectionText,
        /// then localized resources when the value is an enum, then plain ToString.
        /// </summary>
        public string GetText<T>(ChipSeries series, T value)
        {
            // A registered series hands the lookup entirely to its definition's text table, and
            // the two fallbacks below are not tried for it.
            if (ContainsKey(series) == true)
                return this[series].OptionText.GetText(value);

            if (value.GetType().IsEnum == true)
            {
                // The resource key prefix comes from the static type T plus a dot, and entries
                // under it are looked up by the enum member name.
                var messageCollection = new Globalization.MessageCollection(MessageFactory.GetResourcesString(typeof(T).FullName + "."));
                // Switches the messages to the current thread's culture before lookup, so the text
                // follows the caller's UI language.
                messageCollection.ChangeCulture(System.Threading.Thread.CurrentThread.CurrentCulture);

                // When no localized entry exists for the member name, the enum's description from
                // the GetDescription extension is used instead.
                if (messageCollection.Items.ContainsKey(value.ToString()) == false)
                    return (value as Enum).GetDescription();

                return messageCollection.Items[value.ToString()];
            }

            // Non-enum values are shown with their ToString text.
            return value.ToString();
        }

    }
    #endregion

    #region . NY6 .
    internal class NY6_Definition : IChipSeriesDefinition
    {
        public IOption InformationOptions(RulesTable ruleTable)
        {
            return new NY6InformationOption(ruleTable);
        }

        /// <summary>
        /// A new OptionTree_NY6 is built on every read, so a caller that keeps state in the tree
        /// must hold on to one instance.
        /// </summary>
        public OptionTree OptionTree
        {
            get
            {
                return new OptionTree_NY6();
            }
        }

        public CollectionText OptionText
        {
            get
            {
                return new CollectionText_NY6();
            }
        }

        public ChipSeries InitialICBody
        {
            get
            {
                // The two series values are combined with bitwise OR, so ChipSeries is used here
                // as a set of flags.
                return ChipSeries.NY6P11 | ChipSeries.NY6S231;
            }
        }

        public ChipFamily ChipFamily
        {
            get
            {
                return ChipFamily.NY6;
            }
        }

        public string FullName
        {
            get
            {
                return typeof(NY6Option).FullName;
            }
        }

        /// <summary>
        /// Builds a key string from the source file's path and last write time, the factor, the
        /// noise filter switch and the optimizer. When the filter is off the optimizer is replaced
        /// by Reserve, so changing the optimizer alone does not change the key. With the filter off
        /// the key reads path-time-factor-False-Reserve-, ending in a dash because the last field
        /// is empty. The voiceEncodingConfig argument is not read.
        /// </summary>
        public string Record(Voice_Section section, string voiceEncodingConfig)
        {
            var option = section.Options.GetOption<NY6Option>();
            if (option != null)
                return $"{section.Path}-{section.LastWriteTime}-{option.Factor.Value}" + $"-{section.NoiseFilter.Value}-{(section.NoiseFilter.Value == true ? section.Optimizer.Value : NoiseFilterEqOptimizerType.Reserve)}-{string.Empty}";

            // A section without an NY6Option yields an empty key.
            return string.Empty;
        }

        public IBinFileGenerate BinGenerate
        {
            get
            {
                return new NY6BinFileGenerater();
            }
        }

        public IOption<Voice_Section> Option(Voice_Section section, RulesTable ruleTable)
        {
            return new NY6Option(section, ruleTable);
        }

        public Abstract_SpiEncoderProjectReader ProjectReader
        {
            get
            {
                return new NY6_SpiEncoderProjectReader();
            }
        }

        public Abstract_SpiEncoderProjectWriter ProjectWriter
        {
            get
            {
                return new NY6_SpiEncoderProjectWriter();
            }
        }

        public Quaneno.SpiEncoder.Core.Rules.RulesTable RulesTable(SpiEncoderProject project)
        {
            return new RuleTable_NY6(project);
        }

        public Abstract_ProjectHelper ProjectHelper(SpiEncoderProject project)
        {
            return new NY6_Base_ProjectHelper(project);
        }

        public AbstractDemoWriter DemoWriter
        {
            get
            {
                return new NY6DemoWriter();
            }
        }

        /// <summary>
        /// Search returns a pair: Item1 is the key later passed to Add, and Item2, when not null,
        /// is a cached record whose Source is reused so the file is not read again.
        /// </summary>
        public IFileConfig VoiceFileSupportConfig(string filePath)
        {
            IFileConfig fileConfig;
            var fileSourceRecord = EncodeFactory.AudioSourceRecord.Search(filePath);
            if (fileSourceRecord.Item2 != null) {
                fileConfig = new NY6FileConfig(fileSourceRecord.Item2.Source);
            } else {
                // The read gets a new CancellationToken, which can never be canceled, so this read
                // runs to completion.
                var audiFile = AudioManager.Read(filePath, new AudioReadConfigure(null, new CancellationToken()));
                if (audiFile.AudioSource is IRawAudioSource rawAudioSource) {
                    fileConfig = new NY6FileConfig(rawAudioSource);
                    // Only raw audio sources are cached.
                    EncodeFactory.AudioSourceRecord.Add(fileSourceRecord.Item1, rawAudioSource);
                } else {
                    // For other source types the config is built from the path, and since nothing
                    // is cached, each later call reads the file again.
                    fileConfig = new NY6FileConfig(filePath, true);
                }
            }
            return fileConfig;
        }

        /// <summary>
        /// An NY6 voice section takes 4 bytes more than its encoded size, so 1000 encoded bytes
        /// need 1004 bytes of ROM.
        /// </summary>
        public int VoiceSectionRomSize(int encodeRomSize)
        {
            return (encodeRomSize + 4);
        }

        /// <summary>
        /// MIDI sections get the same 4 extra bytes as voice sections.
        /// </summary>
        public int MidiSectionRomSize(int encodeRomSize)
        {
            return (encodeRomSize + 4);
        }

        /// <summary>
        /// Returns null when the section has no NY6Option. The cache lookup runs before that check
        /// in either case.
        /// </summary>
        public IEncodingConfigure GenerateEncodingConfigure(Voice_Section section, CancellationToken cancellationToken)
        {
            var option = section.Options.GetOption<NY6Option>();
            var fileSourceRecord = EncodeFactory.AudioSourceRecord.Search(section.Path);

            if (option != null) {
                // With no cached source, the configure gets the path.
                if (fileSourceRecord.Item2 == null) {
                    // Only NY6 passes the noise filter and optimizer to the encoder. The VALRATRA
                    // configure below takes the factor alone.
                    return new NY6SPIEncodingConfigure(section.Path, option.Factor.Value, section.NoiseFilter.Value, section.Optimizer.Value, cancellationToken);
                } else {
                    // A cached raw source is passed in place of the path.
                    return new NY6SPIEncodingConfigure(fileSourceRecord.Item2.Source, option.Factor.Value, section.NoiseFilter.Value, section.Optimizer.Value, cancellationToken);
                }
            }

            return null;
        }

        /// <summary>
        /// Returns null when the section has no NY6Option. Unlike VALRATRA, the sample rate comes
        /// from the section itself, alongside the recorded data and the option's factor.
        /// </summary>
        public IDecodingConfigure GenerateDencodingConfigure(Voice_Section section)
        {
            var option = section.Options.GetOption<NY6Option>();
            if (option != null)
                return new NY6RawDataDecodingConfigure(section.Record.Data, section.SampleRate, option.Factor.Value, 2, false);

            return null;
        }

        /// <summary>
        /// As a bit mask, 0xFFF0 keeps the upper 12 of 16 bits, so 0x123F masks to 0x1230.
        /// </summary>
        public int VoiceOutputMask
        {
            get
            {
                return 0xFFF0;
            }
        }
    }
    #endregion

    #region . VALRATRA .
    internal class VALRATRA_Definition : IChipSeriesDefinition
    {
        public IOption InformationOptions(RulesTable ruleTable)
        {
            // The VALRATRA definition is wired to the NY7-named option, bin, demo and config types
            // throughout.
            return new NY7InformationOption(ruleTable);
        }

        public OptionTree OptionTree
        {
            get
            {
                // Like NY6, a new tree is built on every read.
                return new OptionTree_VALRATRA();
            }
        }

        public CollectionText OptionText
        {
            get
            {
                return new CollectionText_VALRATRA();
            }
        }

        public ChipSeries InitialICBody
        {
            get
            {
                // As for NY6, two series flags are combined with bitwise OR.
                return ChipSeries.NY7ET1 | ChipSeries.NY7S351;
            }
        }

        public ChipFamily ChipFamily
        {
            get
            {
                return ChipFamily.VALRATRA;
            }
        }

        public string FullName
        {
            get
            {
                return typeof(NY7Option).FullName;
            }
        }

        /// <summary>
        /// This key carries no noise filter fields, because the VALRATRA encoding configure does not
        /// take them. It also ends with a dash.
        /// </summary>
        public string Record(Voice_Section section, string voiceEncodingConfig)
        {
            var option = section.Options.GetOption<NY7Option>();
            // A section without an NY7Option yields an empty key, so with the option the key reads
            // path-time-factor-.
            if (option != null)
                return $"{section.Path}-{section.LastWriteTime}-{option.Factor.Value}-{string.Empty}";

            return string.Empty;
        }

        public IBinFileGenerate BinGenerate
        {
            get
            {
                return new NY7BinFileGenerater();
            }
        }

        public IOption<Voice_Section> Option(Voice_Section section, RulesTable ruleTable)
        {
            return new NY7Option(section, ruleTable);
        }

        public Abstract_SpiEncoderProjectReader ProjectReader
        {
            get
            {
                return new VALRATRA_SpiEncoderProjectReader();
            }
        }

        public Abstract_SpiEncoderProjectWriter ProjectWriter
        {
            get
            {
                return new VALRATRA_SpiEncoderProjectWriter();
            }
        }

        public Quaneno.SpiEncoder.Core.Rules.RulesTable RulesTable(SpiEncoderProject project)
        {
            return new RuleTable_VALRATRA(project);
        }

        public Abstract_ProjectHelper ProjectHelper(SpiEncoderProject project)
        {
            return new VALRATRA_Base_ProjectHelper(project);
        }

        public AbstractDemoWriter DemoWriter
        {
            get
            {
                return new NY7DemoWriter();
            }
        }

        /// <summary>
        /// Uses the same cache-first, raw-only caching flow as the NY6 definition, but builds VALRATRA
        /// file configs.
        /// </summary>
        public IFileConfig VoiceFileSupportConfig(string filePath)
        {
            IFileConfig fileConfig;
            var fileSourceRecord = EncodeFactory.AudioSourceRecord.Search(filePath);
            if (fileSourceRecord.Item2 != null) {
                fileConfig = new NY7FileConfig(fileSourceRecord.Item2.Source);
            } else {
                // As in NY6, a new CancellationToken is passed, so this read cannot be canceled.
                var audiFile = AudioManager.Read(filePath, new AudioReadConfigure(null, new CancellationToken()));
                if (audiFile.AudioSource is IRawAudioSource rawAudioSource) {
                    fileConfig = new NY7FileConfig(rawAudioSource);
                    EncodeFactory.AudioSourceRecord.Add(fileSourceRecord.Item1, rawAudioSource);
                } else {
                    // Sources that are not raw fall back to a path-based config and are not
                    // cached.
                    fileConfig = new NY7FileConfig(filePath, true);
                }
            }
            return fileConfig;
        }

        /// <summary>
        /// An VALRATRA voice section needs 1 extra byte, so 1000 encoded bytes take 1001 bytes of ROM.
        /// </summary>
        public int VoiceSectionRomSize(int encodeRomSize)
        {
            return (encodeRomSize + 1);
        }

        /// <summary>
        /// An VALRATRA MIDI section takes exactly its encoded size.
        /// </summary>
        public int MidiSectionRomSize(int encodeRomSize)
        {
            return encodeRomSize;
        }

        /// <summary>
        /// Returns null when the section has no VALRATRA option. The cached raw source is preferred over
        /// the path.
        /// </summary>
        public IEncodingConfigure GenerateEncodingConfigure(Voice_Section section, CancellationToken cancellationToken)
        {
            var option = section.Options.GetOption<NY7Option>();
            var fileSourceRecord = EncodeFactory.AudioSourceRecord.Search(section.Path);

            if (option != null) {
                if (fileSourceRecord.Item2 == null) {
                    // Only the path, factor and token are passed, which is why the Record key
                    // leaves out the noise filter fields.
                    return new NY7SPIEncodingConfigure(section.Path, option.Factor.Value, cancellationToken);
                } else {
                    // A cached raw source is passed in place of the path.
                    return new NY7SPIEncodingConfigure(fileSourceRecord.Item2.Source, option.Factor.Value, cancellationToken);
                }
            }

            return null;
        }

        /// <summary>
        /// Returns null when the section has no VALRATRA option. Unlike NY6, the play speed comes from
        /// the option, passed as its integer enum value, instead of from the section sample rate.
        /// </summary>
        public IDecodingConfigure GenerateDencodingConfigure(Voice_Section section)
        {
            var option = section.Options.GetOption<NY7Option>();
            if (option != null)
                return new NY7RawDataDecodingConfigure(section.Record.Data, true, (int)option.PlaySpeed.Value, option.Factor.Value);

            return null;
        }

        public int VoiceOutputMask
        {
            get
            {
                // This mask keeps 13 of 16 bits, one more than NY6, so 0x123F masks to 0x1238 here
                // but to 0x1230 under NY6.
                return 0xFFF8;
            }
        }
    }
    #endregion
    #endregion
}
