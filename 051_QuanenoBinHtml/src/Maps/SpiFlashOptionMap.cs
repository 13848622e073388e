/*
 * Builds the HTML option field for each display item of an SPI flash binary. CreateField maps a DP
 * value to a new field object. Project rows get fields constructed from ConfigData. Voice, MLD,
 * sentence, action, resource and misc rows get columns bound to an SPI OptionItem, or index
 * columns with a section prefix. The voice section time service is the one object shared between
 * calls: it is created lazily and reused by every voice time column this map builds.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.OptionFields;
using Quaneno.Bin.Html.OptionFields.Misc;
using Quaneno.Bin.Html.OptionFields.Ny3;
using Quaneno.Bin.Html.OptionFields.Ny45;
using Quaneno.Bin.Html.OptionFields.Section;
using Quaneno.Bin.Html.OptionFields.Spi;
using Quaneno.Bin.Html.ProjectOption;
using Quaneno.Bin.Html.Service;


namespace Quaneno.Bin.Html.Maps
{

    internal class SpiFlashOptionMap : AbstractOptionMap
    {
        /// <summary>
        /// Backing field for the lazily created service. It stays null until a VoiceTime column is
        /// first requested.
        /// </summary>
        SpiVoiceSectionTimeService spiVoiceSectionTimeService;
        private SpiVoiceSectionTimeService SpiVoiceSectionTimeService {
            get {
                // The service is created on first use, and the same instance is returned
                // afterwards, so all SpiVoiceTimeColumn objects from one map share it.
                if (spiVoiceSectionTimeService == null) {
                    spiVoiceSectionTimeService = new SpiVoiceSectionTimeService();
                }
                return spiVoiceSectionTimeService;
            }
        }
        /// <summary>
        /// Every case constructs a new field, so two calls for the same item give separate objects.
        /// Only the time service is shared between them.
        /// </summary>
        protected override IOptionField CreateField(DP displayItem, ConfigData config)
        {
            switch (displayItem)
            {
                //Project
                case DP.PI_BuildDate: return new BuildDate(config);
                case DP.PI_Client: return new Client(config);
                case DP.PI_CodeChecksum: return new Checksum(config);
                case DP.PI_CodeNo: return new Ny45CodeNoField(config);
                case DP.PI_FileChecksum: return new FileChecksum(config);
                case DP.PI_FileName: return new Filename(config);
                case DP.PI_FileSize: return new FileSize(config);
                // The null-space row gets a NullOptionField instead of a field built from config.
                case DP.PI_NullSpace: return new NullOptionField();
                case DP.PI_NyCoderVersion: return new NyCoderVersion(config);
                case DP.PI_RomUsage: return new RomUsage(config, true);
                case DP.PI_ToolVersion: return new ToolVersion(config);
                case DP.PI_TrimOsc: return new TrimOscField(config);
                case DP.PI_Note:return new NoteTextField(config)  ;
                case DP.PI_IC_Warning: return new IcWarningField(config);
                case DP.PI_SubTitle: return new SpiDocSubTitleField(config);
                case DP.PI_Title: return new SpiDocTitleField(config);



                //MIDI
                case DP.SPI_AntiCopy: return new OptionField(OptionItem.SPI_AntiCopy); 
                case DP.SPI_FlashPairing: return new OptionField(OptionItem.SPI_FlashPairing);
                case DP.SPI_MidiChannelCount: return new OptionField(OptionItem.SPI_MidiChannelCount);
                // Uses the same SpiPlaySpeedField type as the PlaySpeed row below, but reads the
                // MIDI sample rate option instead of the play speed option.
                case DP.SPI_MidiOutputSampleRate: return new SpiPlaySpeedField(OptionItem.SPI_MidiSampleRate);
                case DP.SPI_MIDIPitchShiftRange: return new OptionField(OptionItem.SPI_MIDIPitchShiftRange);
                case DP.SPI_MidiSystemClock: return new OptionField(OptionItem.SPI_MidiSystemClock);
                case DP.SPI_N25QSeriesOnly: return new OptionField(OptionItem.SPI_N25qSeriesOnly);
                case DP.SPI_TimbreAlgorithm: return new SpiMidiTimbreField(OptionItem.SPI_TimbreAlgorithm);
                case DP.SPI_VioFrameRate: return new OptionField(OptionItem.SPI_VoiceImportFrameRate);
                case DP.SPI_VioTimeBase: return new SpiVioTimebaseField(OptionItem.SPI_VioTimeBase);
                
                
                case DP.PlaySpeed: return new SpiPlaySpeedField(OptionItem.SPI_M_PlaySpeed);
                
                //Voice
                case DP.VoiceBandwidth: return new NumberUnitColumn(OptionItem.SPI_V_BandWidth);
                case DP.VoiceBitRate: return new NumberUnitColumn(OptionItem.SPI_V_BitRate);
                case DP.VoiceFactor: return new TableColumn(OptionItem.SPI_V_FACTOR_VALUE);
                case DP.VoiceFile: return new TableColumn(OptionItem.SPI_V_FILE_NAME);
                case DP.VoiceFileName: return new TableColumn(OptionItem.SPI_V_FILE_NAME);
                // Each section has a pair of index columns, one decimal and one hex. The prefix
                // names the section kind: "V" here, and "M", "A", "R", "CVR" and "LED" below. The
                // same third argument, 3, is used throughout.
                case DP.VoiceIndexDecimal: return new IndexColumn("V", DigiType.Decimal, 3);
                case DP.VoiceIndexHex:  return new IndexColumn("V", DigiType.Hex, 3);
                case DP.VoiceJumpRom: return new HexTableColumn(OptionItem.SPI_V_ROM_DEST);
                case DP.VoiceLoop: return new VoiceBooleanToVColumn(OptionItem.SPI_V_LOOP_MARK);
                case DP.VoiceMark: return new VoiceMarkQioColumn();
                case DP.VoiceMarkQio: return new VoiceBooleanToVColumn(OptionItem.SPI_V_MARK_QIO);
                case DP.VoiceMuteLength: return new VoiceMuteLengthColumn();
                case DP.VoiceMuteTime: return new VoiceMuteTimeColumn();
                case DP.VoiceOptimizer: return new TableColumn(OptionItem.SPI_V_PLAY_OPTIMIZER);
                case DP.VoicePlaySpeed: return new VoicePlaySpeedColumn(3);
                case DP.VoiceRomSize: return new NumberHexColumn(OptionItem.SPI_V_ROM_SIZE);
                // Shows the same SPI_V_ROM_SIZE value as VoiceRomSize, through
                // InternalRomSizeColumn instead of NumberHexColumn. The MLD section repeats this
                // pairing for SPI_MLD_ROM_SIZE.
                case DP.VoiceRomSizeInternal: return new InternalRomSizeColumn(OptionItem.SPI_V_ROM_SIZE);
                case DP.VoiceSr: return new SampleRateColumn(OptionItem.SPI_V_IMPORT_SAMPLE_RATE, 3);
                case DP.VoiceTestJumpRom: return new HexTableColumn(OptionItem.SPI_V_TEST_ADDR);
                // Goes through the service property rather than the backing field, so the service
                // is created before the column receives it.
                case DP.VoiceTime: return new SpiVoiceTimeColumn(SpiVoiceSectionTimeService);
                // Wraps the voice algorithm option in NullIfNoDataOption rather than a plain
                // OptionField.
                case DP.VoiceVoiceAlgorithm: return new NullIfNoDataOption(OptionItem.SPI_VoiceAlgorithm);

                 
                
                //Md503
                case DP.MLD_FileName: return new TableColumn(OptionItem.SPI_MLD_FILE_NAME);
                case DP.MLD_RomSize: return new NumberHexColumn(OptionItem.SPI_MLD_ROM_SIZE);
                case DP.MLD_RomSizeInternal: return new InternalRomSizeColumn(OptionItem.SPI_MLD_ROM_SIZE);
                case DP.MLD_SectionDecimal: return new IndexColumn("M", DigiType.Decimal, 3);
                case DP.MLD_SectionHex: return new IndexColumn("M", DigiType.Hex, 3);

                //Sentence
                case DP.Sent_Order: return new SentenceOrderColumn();
                // The sentence play speed column passes 1 where the voice play speed column passes
                // 3.
                case DP.Sent_PlaySpeed: return new VoicePlaySpeedColumn(1);
                case DP.Sent_PlayTime: return new SpiSentencePlayTimeColumn();
                case DP.Sent_SectionDecimal: return new SpiSentenceTableColumn(DigiType.Decimal);
                case DP.Sent_SectionHex: return new SpiSentenceTableColumn(DigiType.Hex);
                case DP.Sent_Sentence: return new TableColumn(OptionItem.SPI_SENT_SENTENCE_TEXT);
                // Step index columns use the IndexColumn overload that takes no prefix.
                case DP.Sent_StepIndexDecimal: return new IndexColumn(DigiType.Decimal, 3);
                case DP.Sent_StepIndexHex:  return new IndexColumn(DigiType.Hex, 3);
                case DP.Sent_TotalTime: return new StepTimeColumn();
                // All four trigger pin rows map to NullOption for SPI flash, so no SPI option is
                // read for them.
                case DP.Sent_TriggerPinFunc: return new NullOption();
                case DP.Sent_TriggerPinFunc_2nd: return new NullOption();
                case DP.Sent_TriggerPinRange: return new NullOption();
                case DP.Sent_TriggerPinRange_2nd: return new NullOption();

                //Action
                //Note
                //Playlist
                case DP.SPI_ACTION_FILE_COLOR_ORDER: return new TableColumn(OptionItem.SPI_NOTE_FILE_COLOR_ORDER);
                case DP.SPI_ACTION_FORMAT: return new TableColumn( OptionItem.SPI_NOTE_FORMAT);
                case DP.SPI_ACTION_Label: return new TableColumn( OptionItem.ACTION_LABEL);
                case DP.SPI_ACTION_Name: return new TableColumn( OptionItem.SPI_NOTE_NAME);
                case DP.SPI_ACTION_SectionDecimal: return new IndexColumn("A", DigiType.Decimal, 3);
                case DP.SPI_ACTION_SectionHex: return new IndexColumn("A", DigiType.Hex, 3);

                //Resource
                case DP.SPI_RES_Alignment: return new NumberHexColumn(OptionItem.SPI_R_ALIGNMENT);
                case DP.SPI_RES_RomSize: return new NumberHexColumn(OptionItem.SPI_R_ROM_SIZE);
                case DP.SPI_RES_SectionDecimal: return new IndexColumn("R", DigiType.Decimal, 3);
                case DP.SPI_RES_SectionHex: return new IndexColumn("R", DigiType.Hex, 3);
                case DP.SPI_RES_StartAddr: return new TableColumn(OptionItem.SPI_R_STARTING_ADDR);

                //Coverup
                case DP.SPI_RESCVR_SectionDecimal: return new IndexColumn("CVR", DigiType.Decimal, 3);
                case DP.SPI_RESCVR_SectionHex: return new IndexColumn("CVR", DigiType.Hex, 3);
                case DP.SPI_RESCVR_VR_Adapt: return new TableColumn(OptionItem.SPI_CVR_VR_ADAPTION);
                
                //Led
                case DP.SPI_RESLED_SectionDecimal: return new IndexColumn("LED", DigiType.Decimal, 3);

                //RecordUint
                case DP.SPI_RESREC_SectionDecimal: return new IndexColumn("", DigiType.Decimal, 3);

                //Misc
                case DP.Misc_OKY1_MaxSentenceLength: return new MaxSentenceLength();
                case DP.Misc_OKY2_MaxSentenceLength: return new MaxSentenceLength();
                case DP.Misc_MaxStepCount: return new OptionField(OptionItem.SPI_MaximumStepCount);
                case DP.Misc_SectionSubTitle: return new Ny45SectionSubTitle(config);
                case DP.Misc_VoiceSectionSubTitle: return new Ny3VoiceSubTitleField();
            }
            // Any display item without a case above gets null from this method.
            return null;
        }
    }

}
