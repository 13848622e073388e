/*
 * Reads NY3WA and NY3WB bin files, which carry two sentence modes. The POP and pin sentence tables
 * are overridden to list both a First and a Second set, so the base SetPOPSentence and
 * SetPinSentence fill in both. The chip series selects the frequency constants, voice algorithm
 * and register maps: NY3WA uses the NY3CB constants and maps, and any other series uses NY3DB.
 * After the base revisions and the shared options, NY3WB files have OKY2 and IO3 forced to a
 * disabled range in both modes.
 */
namespace Quaneno.Bin.Core
{
    using Quaneno.Bin.Core.Options;
    using Quaneno.Core;

    using System;
    using System.Collections.Generic;

    internal class NY3WABinFileReader : absNY3PBBinFileReader
    {
        internal NY3WABinFileReader(string fileName) : base(fileName) { }
        internal NY3WABinFileReader(System.IO.Stream stream, bool releaseStream) : base(stream, releaseStream) { }
        /// <summary>
        /// Reads ChipSeries from the view's file info, so BinFile must already have been built.
        /// </summary>
        protected override double Frequency => this.BaseViewBinFile.BinFileInfo.ChipSeries != ChipSeries.NY3WA
            ? new NY3DBBodyConstants().CalculateFrequency(EvData) : new NY3CBBodyConstants().CalculateFrequency(EvData);
        protected override void InitializationInformation()
        {
            if (this.Chunks.TryGetChunk("xqsi", out Quaneno.Core.RiffChunk chunk_xqsi))
            {
                if (!chunk_xqsi.EndChunk) this.ReadChunk(chunk_xqsi);
                BinFile = new NY3WAViewBinFile(this);
                // Unlike the PD and PE readers, the view is converted through NY3BaseViewBinFile.
                this.GetObject<NY3BaseViewBinFile>(BinFile)?.Convert(new QuanenoRiffNY3WABinFileInfo(this.BinaryReader, chunk_xqsi, this.BinFileInfo.ChipSeries));
            }
        }

        protected override Dictionary<StepTableType, PinType> PinType_Match => new Dictionary<StepTableType, PinType>
        {
            { StepTableType.OKY1, PinType.OKY1 },
            { StepTableType.OKY2, PinType.OKY2 },
        };

        /// <summary>
        /// The second entry makes SetPOPSentence also write POP_Sentence_2nd and its step table
        /// option.
        /// </summary>
        protected override List<Tuple<OptionItem, OptionItem, NYRange>> POP_Sentence => new List<Tuple<OptionItem, OptionItem, NYRange>>
            {
                Tuple.Create(OptionItem.POP_Sentence, OptionItem.POP_Sentence_StepTableType, this.GetObject<NYRange>(QSpeechBinFile.POP_Sentence)),
                Tuple.Create(OptionItem.POP_Sentence_2nd, OptionItem.POP_Sentence_StepTableType_2nd, this.GetObject<NYRange>(QSpeechBinFile.POP_Sentence_2nd)) };

        /// <summary>
        /// Pairs each sentence mode with its pin ranges and step table ranges, which SetPinSentence
        /// applies per mode.
        /// </summary>
        protected override Dictionary<SentencesModeType, Tuple<Dictionary<PinType, IRange>, Dictionary<StepTableType, int>>> Pin_Sentence => new Dictionary<SentencesModeType, Tuple<Dictionary<PinType, IRange>, Dictionary<StepTableType, int>>>
            {
                { SentencesModeType.First, Tuple.Create(QSpeechBinFile.Pin_Sentence, QSpeechBinFile.Range) },
                { SentencesModeType.Second, Tuple.Create(QSpeechBinFile.Pin_Sentence_2nd, QSpeechBinFile.Range_2nd) }
            };

        protected override void SpecialOptionSetting()
        {
            base.SpecialOptionSetting();
            // NY3WA gets a 4-bit voice algorithm and NY3WB a 5-bit one; any other series gets no
            // VoiceAlgorithm option.
            if (this.BaseViewBinFile.BinFileInfo.ChipSeries == ChipSeries.NY3WA)
                this.BaseViewBinFile.Option.Add(OptionItem.VoiceAlgorithm, BitType.BIT4);
            if (this.BaseViewBinFile.BinFileInfo.ChipSeries == ChipSeries.NY3WB)
                this.BaseViewBinFile.Option.Add(OptionItem.VoiceAlgorithm, BitType.BIT5);

            // For application version 3.10 or earlier, each voice section's OtpRomSize is set from
            // its RomSize.
            if (this.BaseViewBinFile.ApplicationVersion.CompareTo(3, 10) <= 0)
            {
                foreach (var section in (this.BaseViewBinFile as IQSpeechBinFile).VoiceSections)
                {
                    section.OtpRomSize = section.RomSize;
                }
            }
            this.BaseViewBinFile.Option.Add(OptionItem.MotorRecoverOutputKey, new Option<PinType>(PinType.IO2, 0x00));
            this.BaseViewBinFile.Option.Add(OptionItem.TotalRom, this.EvData.Length, this.EvData.Length, "0x{0:X}");
            this.BaseViewBinFile.Option.Add(OptionItem.UsedRom, QSpeechBinFile.QSpeechBinFileInfo.UsedRom, QSpeechBinFile.QSpeechBinFileInfo.UsedRom, "{0:X}");
            this.BaseViewBinFile.Option.Add(OptionItem.MaxSentenceCount, this.MaxSentenceCount, this.MaxSentenceCount);
            // Unlike the PD reader, no RecommendedUsedRom or RecommendedIC is added, and checksum
            // support is reported as false.
            this.BaseViewBinFile.Option.Add(OptionItem.SupportReadCodeChecksum, false);
            this.SetPOPSentence();
            this.SetPinSentence();

            /**
             * 针对515A工具生产的文件，二线制时在step2和step3的时候应该是disable状态。
             * 即2段音都是step1。
             * **/
            if (this.BaseViewBinFile.BinFileInfo.ChipSeries == ChipSeries.NY3WB)
            {
                // Runs after SetPinSentence so the disabled range overrides the values from the
                // file; -1 with OKY1 is applied in each mode, and a null from GetPin skips an
                // absent pin.
                foreach (PinType pinType in new[] { PinType.OKY2, PinType.IO3 })
                    foreach (SentencesModeType sentencesModeType in new[] { SentencesModeType.First, SentencesModeType.Second })
                    {
                        this.GetPin(pinType)?.SetRange(-1, StepTableType.OKY1, sentencesModeType); /*不够的disable*/
                        this.GetPin(pinType)?.SetRange(-1, StepTableType.OKY1, sentencesModeType); /*不够的disable*/
                    }
            }
        }
        protected int MaxVoiceSectionCount => int.MaxValue;
        protected int MaxMuteSectionCount => int.MaxValue;
        protected int MaxSentenceCount => 128;
        protected int MaxStepCount => int.MaxValue;
        /// <summary>
        /// NY3WA uses the NY3CB register and pin maps, and any other series uses NY3DB.
        /// </summary>
        protected override BaseOptionRegister OptionRegister => this.BinFileInfo.ChipSeries != ChipSeries.NY3WA ? new Quaneno.Bin.Map.Map_NY3DB_OptionRegister() : new Quaneno.Bin.Map.Map_NY3CB_OptionRegister();
        protected override Dictionary<PinType, BaseOptionRegister> PinsOptionRegister => this.BinFileInfo.ChipSeries != ChipSeries.NY3WA ? new Quaneno.Bin.Map.Map_NY3DB_PinsOptionRegister() : (Dictionary<PinType, BaseOptionRegister>)new Quaneno.Bin.Map.Map_NY3CB_PinsOptionRegister();
    }
}
