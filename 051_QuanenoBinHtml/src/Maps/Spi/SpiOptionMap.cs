/*
 * Builds the field objects that render each display item of the SPI document. CreateField maps a
 * display item to its field and returns null for any item not listed. Project-info and title
 * fields receive the config. Table columns and switch-backed options are built only from an
 * OptionItem or fixed formatting arguments. Trigger-pin sentence columns and the null-space item
 * get NullOption or NullOptionField instead of falling through to null.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.Core;
using Quaneno.Bin.Html.Core.OptionFields;
using Quaneno.Bin.Html.Core.OptionFields.Misc;
using Quaneno.Bin.Html.Core.OptionFields.Ny45;
using Quaneno.Bin.Html.Core.OptionFields.Ny3;
using Quaneno.Bin.Html.Core.OptionFields.Section;
using Quaneno.Bin.Html.Core.OptionFields.Spi;
using Quaneno.Bin.Html.Core.ProjectOption;
namespace Quaneno.Bin.Html.Maps.Spi
{
    class SpiOptionMap : AbstractOptionMap
    {
        #region Private Methods
        /// <summary>
        /// Each call builds a new field instance, so nothing is cached or shared between calls for
        /// the same display item.
        /// </summary>
        protected override IOptionField CreateField(DP displayItem, IConfigImp config)
        {
            switch (displayItem)
            {
                case DP.PI_NullSpace: return new NullOptionField();
                case DP.PI_CodeNo: return new SpiCodeNoField(config);
                case DP.PI_Client: return new Client(config);
                case DP.PI_FileName: return new Filename(config);
                case DP.PI_ToolVersion: return new ToolVersion(config);
                case DP.PI_FileSize: return new FileSize(config);
                case DP.PI_FileChecksum: return new FileChecksum(config);
                case DP.PI_BuildDate: return new BuildDate(config);
                case DP.PI_CodeChecksum: return new Checksum(config);
                case DP.PI_NyCoderVersion: return new NyCoderVersion(config);
                case DP.PI_TrimOsc: return new TrimOscField(config);
                // PlaySpeed uses an SPI-specific field over OptionItem.PlaySpeed, and SpiRuleMap
                // relabels this item as "MIDI Sample Rate".
                case DP.PlaySpeed: return new SpiPlaySpeedField(OptionItem.PlaySpeed);
                case DP.SPI_TimbreAlgorithm: return new OptionField(OptionItem.Switch87);
                case DP.SPI_MidiChannelCount: return new OptionField(OptionItem.Switch88);
                // Voice index columns take the prefix "V" and 3 digits, in decimal or hex. The MLD
                // section columns below use "M", and the sentence step index columns use no
                // prefix.
                case DP.VoiceIndexDecimal: return new IndexColumn("V", DigiType.Decimal, 3);
                case DP.VoiceIndexHex: return new IndexColumn("V", DigiType.Hex, 3);
                case DP.VoiceFile: return new TableColumn(OptionItem.File, false);
                case DP.VoiceSr: return new SampleRateColumn(OptionItem.SampleRate);
                case DP.VoicePlaySpeed: return new VoicePlaySpeedColumn();
                case DP.VoiceFactor: return new NullIfNoDataOption(OptionItem.Factor);
                // The internal and non-internal ROM size columns read the same OptionItem.RomSize
                // and differ only in column class. The MLD pair below follows the same pattern.
                case DP.VoiceRomSize: return new RomSizeColumn(OptionItem.RomSize);
                case DP.VoiceRomSizeInternal: return new InternalRomSizeColumn(OptionItem.RomSize);
                case DP.VoiceTime: return new VoiceTimeColumn();
                case DP.VoiceMuteLength: return new VoiceMuteLengthColumn();
                case DP.VoiceMuteTime: return new VoiceMuteTimeColumn();
                case DP.VoiceJumpRom: return new HexTableColumn(OptionItem.JumpRom);
                case DP.VoiceTestJumpRom: return new HexTableColumn(OptionItem.TestJumpRom);
                case DP.VoiceVoiceAlgorithm: return new NullIfNoDataOption(OptionItem.Switch16);
                case DP.MLD_SectionDecimal: return new IndexColumn("M", DigiType.Decimal, 3);
                case DP.MLD_SectionHex: return new IndexColumn("M", DigiType.Hex, 3);
                case DP.MLD_RomSize: return new RomSizeColumn(OptionItem.RomSize);
                case DP.MLD_RomSizeInternal: return new InternalRomSizeColumn(OptionItem.RomSize);
                case DP.Sent_StepIndexDecimal: return new IndexColumn(DigiType.Decimal, 3);
                case DP.Sent_StepIndexHex: return new IndexColumn(DigiType.Hex, 3);
                case DP.Sent_Sentence: return new TableColumn(OptionItem.Sentence, false);
                case DP.Sent_Order: return new SentenceOrderColumn();
                case DP.Sent_SectionHex: return new SpiSentenceTableColumn(DigiType.Hex);
                case DP.Sent_SectionDecimal: return new SpiSentenceTableColumn(DigiType.Decimal);
                // The sentence play speed column reuses the voice play speed column class, while
                // the sentence total time uses a step-based time column.
                case DP.Sent_PlaySpeed: return new VoicePlaySpeedColumn();
                case DP.Sent_TotalTime: return new StepTimeColumn();
                // All four trigger-pin sentence columns map to NullOption rather than falling
                // through to the default null.
                case DP.Sent_TriggerPinFunc: return new NullOption();
                case DP.Sent_TriggerPinFunc_2nd: return new NullOption();
                case DP.Sent_TriggerPinRange: return new NullOption();
                case DP.Sent_TriggerPinRange_2nd: return new NullOption();
                case DP.Sent_Parameter: return new SpiSentenceParameterField();
                // The subtitle fields reuse the Ny45 and Ny3 implementations, and the section
                // subtitle reads Switch00.
                case DP.Misc_SectionSubTitle: return new Ny45SectionSubTitle(config, OptionItem.Switch00);
                case DP.Misc_VoiceSectionSubTitle: return new Ny3VoiceSubTitleField();
                case DP.Misc_MaxSentenceLength: return new MaxSentenceLength();
                // The maximum step count is a plain switch field read from SwitchC7.
                case DP.Misc_MaxStepCount: return new OptionField(OptionItem.SwitchC7);
                case DP.PI_Title: return new SpiDocTitleField(config);
                case DP.PI_SubTitle: return new DocSubTitleField(config);
                case DP.PI_Note: return new NoteTextField(config);

                default: return null;
            }
        }
        #endregion
    }
}
