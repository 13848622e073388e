/*
 * Reads NY3PD bin files on top of the shared NY3 reader. It builds the view model from the "xqsi"
 * RIFF chunk, then adds derived options after the base class's revisions.
 * InitializationInformation has to run before SpecialOptionSetting, because the latter reads
 * BinFile options and QSpeechBinFile info that exist only once the chunk has been converted.
 * Frequency, the register maps and PinType_Match supply the base reader with NY3PD-specific
 * constants.
 */
namespace Quaneno.Bin.Core
{
    using Quaneno.Bin.Core.Options;

    using System.Collections.Generic;

    internal class NY3PDBinFileReader : absNY3PBBinFileReader
    {
        internal NY3PDBinFileReader(string fileName) : base(fileName) { }
        internal NY3PDBinFileReader(System.IO.Stream stream, bool releaseStream) : base(stream, releaseStream) { }
        /// <summary>
        /// Computed from the raw EvData bytes with the NY3DB body constants; a new constants object
        /// is created on each read.
        /// </summary>
        protected override double Frequency => new NY3DBBodyConstants().CalculateFrequency(EvData);
        protected override void InitializationInformation()
        {
            // Without an "xqsi" chunk, BinFile is not assigned here and no view data is converted.
            if (this.Chunks.TryGetChunk("xqsi", out Quaneno.Core.RiffChunk chunk_xqsi))
            {
                // Loads the chunk body unless it is marked as an end chunk.
                if (!chunk_xqsi.EndChunk) this.ReadChunk(chunk_xqsi);
                BinFile = new NY3PDViewBinFile(this);
                // The null-conditional call skips Convert when GetObject yields null for
                // NY3BViewBinFile.
                this.GetObject<NY3BViewBinFile>(BinFile)?.Convert(new QuanenoRiffNY3PDBinFileInfo(this.BinaryReader, chunk_xqsi, this.BinFileInfo.ChipSeries));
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
            this.BaseViewBinFile.Option.Add(OptionItem.MotorRecoverOutputKey, PinType.IO2, 0x00);
            // TotalRom stores the EvData length as both value and digital form, shown in hex; for
            // example, 32768 bytes is shown as 0x8000.
            this.BaseViewBinFile.Option.Add(OptionItem.TotalRom, this.EvData.Length, this.EvData.Length, "0x{0:X}");
            this.BaseViewBinFile.Option.Add(OptionItem.UsedRom, QSpeechBinFile.QSpeechBinFileInfo.UsedRom, QSpeechBinFile.QSpeechBinFileInfo.UsedRom, "{0:X}");
            this.BaseViewBinFile.Option.Add(OptionItem.RecommendedUsedRom, QSpeechBinFile.QSpeechBinFileInfo.RecommendedUsedRom, QSpeechBinFile.QSpeechBinFileInfo.RecommendedUsedRom, "{0:X}");
            this.BaseViewBinFile.Option.Add(OptionItem.RecommendedIC, QSpeechBinFile.QSpeechBinFileInfo.RecommendedIC);
            this.BaseViewBinFile.Option.Add(OptionItem.MaxSentenceCount, this.MaxSentenceCount, this.MaxSentenceCount);
            this.BaseViewBinFile.Option.Add(OptionItem.SupportReadCodeChecksum, QSpeechBinFile.QSpeechBinFileInfo.SupportReadCodeChecksum, QSpeechBinFile.QSpeechBinFileInfo.SupportReadCodeChecksum ? 0x01 : 0x00);
            // The OKY sentence option is copied only when OneWire exists and is OFF; its display
            // text is "62" for T128 and "32" for any other value.
            if (this.BinFile.TryGetOption(OptionItem.OneWire, out Option<SwitchType> option_OneWire) && option_OneWire.Value == SwitchType.OFF)
                if (this.BinFile.TryGetOption(OptionItem.OKYSentence, out Option<OKYSentenceType> option_OKYSentence))
                    this.BaseViewBinFile.Option.Add(OptionItem.OKYSentence, option_OKYSentence.Value, option_OKYSentence.Digital, option_OKYSentence.Value == OKYSentenceType.T128 ? "62" : "32");
            // POP and pin sentences are set last, after the base revisions and the ROM options.
            this.SetPOPSentence();
            this.SetPinSentence();
        }
        protected int MaxVoiceSectionCount => int.MaxValue;
        protected int MaxMuteSectionCount => int.MaxValue;
        /// <summary>
        /// Fixed sentence limit, published through the MaxSentenceCount option above.
        /// </summary>
        protected int MaxSentenceCount => 128;
        protected int MaxStepCount => int.MaxValue;

        protected override BaseOptionRegister OptionRegister => new Quaneno.Bin.Map.Map_NY3PD_OptionRegister();
        protected override Dictionary<PinType, BaseOptionRegister> PinsOptionRegister => new Quaneno.Bin.Map.Map_NY3PD_PinsOptionRegister();
    }
}
