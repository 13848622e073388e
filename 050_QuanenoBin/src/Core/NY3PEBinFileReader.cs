/*
 * Reads NY3PE bin files, and other chip series that reach this reader, into a view model. It then
 * normalises the options and rejects files from QSinger 4.30 or earlier whose layouts this reader
 * refuses. The chip series picks the frequency constants and the option register maps: NY3PE uses
 * the NY3DB constants with the NY3PE register, and any other series uses NY3CB.
 * SpecialOptionSetting relies on InitializationInformation having built BinFile, and it ends by
 * throwing BIN_FILE_OLD for the rejected cases.
 */
namespace Quaneno.Bin.Core
{
    using Quaneno.Bin.Core.Options;
    using Quaneno.Core;
    using Quaneno.Util;

    using System.Collections.Generic;
    using System.Linq;

    internal class NY3PEBinFileReader : absNY3PBBinFileReader
    {
        internal NY3PEBinFileReader(string fileName) : base(fileName) { }
        internal NY3PEBinFileReader(System.IO.Stream stream, bool releaseStream) : base(stream, releaseStream) { }
        /// <summary>
        /// Any series other than NY3PE uses the NY3CB constants; NY3PE uses the NY3DB constants.
        /// </summary>
        protected override double Frequency => this.BinFile.Chip.ChipSeries != ChipSeries.NY3PE ? new NY3CBBodyConstants().CalculateFrequency(EvData) : new NY3DBBodyConstants().CalculateFrequency(EvData);
        protected override void InitializationInformation()
        {
            if (this.Chunks.TryGetChunk("xqsi", out Quaneno.Core.RiffChunk chunk_xqsi))
            {
                if (!chunk_xqsi.EndChunk) this.ReadChunk(chunk_xqsi);
                BinFile = new NY3PEViewBinFile(this);
                this.GetObject<NY3BViewBinFile>(BinFile)?.Convert(new QuanenoRiffNY3PEBinFileInfo(this.BinaryReader, chunk_xqsi, this.BinFileInfo.ChipSeries));
            }
        }

        protected override Dictionary<StepTableType, PinType> PinType_Match => new Dictionary<StepTableType, PinType>
        {
            { StepTableType.OKY1, PinType.OKY1 },
            { StepTableType.OKY2, PinType.OKY2 },
        };

        protected override void SpecialOptionSetting()
        {
            base.SpecialOptionSetting();
            // Drops PWM and LvrLevel for this chip; the ContainsKey check turns the removal into a
            // no-op when an item is absent.
            foreach (OptionItem item in new[] { OptionItem.PWM, OptionItem.LvrLevel })
                if (this.BaseViewBinFile.Option.ContainsKey(item))
                    this.BaseViewBinFile.Option.Remove(item);

            this.BaseViewBinFile.Option.Add(OptionItem.TotalRom, this.EvData.Length, this.EvData.Length, "0x{0:X}");
            this.BaseViewBinFile.Option.Add(OptionItem.UsedRom, QSpeechBinFile.QSpeechBinFileInfo.UsedRom, QSpeechBinFile.QSpeechBinFileInfo.UsedRom, "{0:X}");
            this.BaseViewBinFile.Option.Add(OptionItem.RecommendedUsedRom, QSpeechBinFile.QSpeechBinFileInfo.RecommendedUsedRom, QSpeechBinFile.QSpeechBinFileInfo.RecommendedUsedRom, "{0:X}");
            this.BaseViewBinFile.Option.Add(OptionItem.RecommendedIC, QSpeechBinFile.QSpeechBinFileInfo.RecommendedIC);
            this.BaseViewBinFile.Option.Add(OptionItem.MaxSentenceCount, this.MaxSentenceCount, this.MaxSentenceCount);
            // Read-code checksum support is always reported as true here, instead of being taken
            // from the file info as in the PD reader.
            this.BaseViewBinFile.Option.Add(OptionItem.SupportReadCodeChecksum, true, 0x01);

            // With OneWire OFF, an existing InternalFeedback option is added as None, keeping the
            // file's digital value.
            if (this.BinFile.TryGetOption(OptionItem.OneWire, out Option<SwitchType> option_OneWire) && option_OneWire.Value == SwitchType.OFF)
                if (this.BinFile.TryGetOption(OptionItem.InternalFeedback, out Option<InternalFeedbackType> option_InternalFeedback))
                    this.BaseViewBinFile.Option.Add(OptionItem.InternalFeedback, InternalFeedbackType.None, option_InternalFeedback.Digital);

            // Missing TwoKeyPriority and OneWireKey options get defaults: FirstKey with digital
            // value 0, and OKY1 with digital value 0x01.
            if (!this.BinFile.TryGetOption(OptionItem.TwoKeyPriority, out Option<KeyPriorityType> option_TwoKeyPriority))
                this.BaseViewBinFile.Option.Add(OptionItem.TwoKeyPriority, KeyPriorityType.FirstKey, 0);

            if (!this.BinFile.TryGetOption(OptionItem.OneWireKey, out Option<PinType> option_OneWireKey))
                this.BaseViewBinFile.Option.Add(OptionItem.OneWireKey, PinType.OKY1, 0x01);

            this.SetPOPSentence();
            this.SetPinSentence();

            // NY3PE files from QSinger 4.30 or earlier with OneWire OFF are rejected outright,
            // after the sentence options have been set.
            if (((ProductVersion)this.Info.Version).CompareTo(4, 30) <= 0 && this.Info.ToolName == Tools.ToolId.QSinger.GetDescription() && this.BinFile.Chip.ChipSeries == ChipSeries.NY3PE
                && this.BinFile.TryGetOption(OptionItem.OneWire, out Option<SwitchType> option_OneWire_)
                && option_OneWire_.Value == SwitchType.OFF)
            {
                throw new Util.FaultException<BinFileErrorCode>(BinFileErrorCode.BIN_FILE_OLD);
            }

            if (((ProductVersion)this.Info.Version).CompareTo(4, 30) <= 0 && this.Info.ToolName == Tools.ToolId.QSinger.GetDescription() && this.BinFile.Chip.ChipSeries == ChipSeries.NY3PE)
            {
                /**
                 * 确认文件值是否是旧工具生产。新工具则不做处理。
                 * 用第二个POP音的组数如果大于30，则第二个POP音使用的Step表需要是Step1。
                 * 如果组数小于31则不能选择Step1。
                 * **/
                var mod_2 = this.BinFile.GetPins<KeyValuePair<PinType, IOption>>().FirstOrDefault(itme => itme.Key == PinType.OKY2);
                var option_2 = mod_2.Value;
                // Rejects the file when the OKY2 Range is 31 or more, the first POP sentence uses
                // step table OKY1, and that POP sentence is enabled (not -1); for example, a range
                // of 31 with POP on OKY1 throws.
                if (option_2 != null && option_2.TryGetOption(OptionItem.Range, out Option<int> eachGroupSize) && eachGroupSize.Value >= 31
                    && this.BinFile.TryGetOption(OptionItem.POP_Sentence_StepTableType, out Option<StepTableType> option_POP_2)
                    && option_POP_2.Value == StepTableType.OKY1
                    && this.BinFile.TryGetOption(OptionItem.POP_Sentence, out Option<int> option_POP_Value) && option_POP_Value.Value != -1)
                {

                    throw new Util.FaultException<BinFileErrorCode>(BinFileErrorCode.BIN_FILE_OLD);
                }

                // eachGroupSize is reused here; from 30 up, IO2 may not use step table OKY1 with
                // an enabled range.
                if (option_2 != null && option_2.TryGetOption(OptionItem.Range, out eachGroupSize) && eachGroupSize.Value >= 30)
                {
                    // When IO2 is absent, FirstOrDefault returns a default pair whose Value is
                    // null, and the null check below handles that.
                    var mod_1 = this.BinFile.GetPins<KeyValuePair<PinType, IOption>>().FirstOrDefault(itme => itme.Key == PinType.IO2);
                    var option_1 = mod_1.Value;
                    if (option_1 != null && option_1.TryGetOption(OptionItem.Range_StepTableType, out Option<StepTableType> option_Range) && option_Range.Value == StepTableType.OKY1
                        && option_1.TryGetOption(OptionItem.Range, out eachGroupSize) && eachGroupSize.Value != -1)
                    {
                        throw new Util.FaultException<BinFileErrorCode>(BinFileErrorCode.BIN_FILE_OLD);
                    }
                }
            }
        }
        protected int MaxVoiceSectionCount => int.MaxValue;
        protected int MaxMuteSectionCount => int.MaxValue;
        protected int MaxSentenceCount
        {
            get
            {
                // With OneWire OFF, the limit is 14 without an OKY2 pin and 16 with one;
                // otherwise, including when the OneWire option is missing, it is 32.
                return this.BinFile.TryGetOption(OptionItem.OneWire, out Option<SwitchType> option_OneWire) && option_OneWire.Value == SwitchType.OFF
                    ? this.BinFile.GetPins<KeyValuePair<PinType, IOption>>().Count(pin => pin.Key == PinType.OKY2) == 0
                    ? 14 : 16 : 32;
            }
        }
        protected int MaxStepCount => int.MaxValue;

        /// <summary>
        /// NY3PE selects its own option register, and every other series uses NY3CB.
        /// </summary>
        protected override BaseOptionRegister OptionRegister => this.BinFile.Chip.ChipSeries != ChipSeries.NY3PE ? new Quaneno.Bin.Map.Map_NY3CB_OptionRegister() : new Quaneno.Bin.Map.Map_NY3PE_OptionRegister();
        /// <summary>
        /// NY3PE takes the NY3PD pin register map, and other series take the NY3PE one.
        /// </summary>
        protected override Dictionary<PinType, BaseOptionRegister> PinsOptionRegister => this.BinFile.Chip.ChipSeries != ChipSeries.NY3PE ? new Quaneno.Bin.Map.Map_NY3PE_PinsOptionRegister() : (Dictionary<PinType, BaseOptionRegister>)new Quaneno.Bin.Map.Map_NY3PD_PinsOptionRegister();
    }
}
