/*
 * Reads NY3BB bin files laid out in RIFF chunks and adds series-specific options on top of the
 * base reader. InitializationInformation builds the view bin file only when an "xqsi" chunk
 * exists, reading that chunk first unless it is the end chunk. SpecialOptionSetting publishes ROM
 * and limit options and sets the power-on-play and pin sentences. For application versions 3.0
 * through 3.50 with non-sequential OKY1 sentences, it also merges the split end marks inside each
 * sentence.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Factory;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.Bin.Core
{
    internal class NY3BBBinFileReader : absNY3PBBinFileReader
    {
        internal NY3BBBinFileReader(string fileName) : base(fileName) { }
        internal NY3BBBinFileReader(Stream stream, bool releaseStream) : base(stream, releaseStream) { }

        protected override double Frequency { get { return new NY3BBBodyConstants().CalculateFrequency(EvData); } }

        protected override void InitializationInformation()
        {
            if (Chunks.TryGetChunk("xqsi", out RiffChunk mat))
            {
                if (!mat.EndChunk) ReadChunk(mat);

                BinFile = new NY3BBViewBinFile(this);
                // The null-conditional call skips the conversion when GetObject returns null.
                GetObject<NY3BaseViewBinFile>(BinFile)?.Convert(new QuanenoRiffNY3BBBinFileInfo(BinaryReader, mat, BinFileInfo.ChipSeries));
            }
        }
        /// <summary>
        /// Each access builds a new dictionary that maps each step table to the pin of the same
        /// name.
        /// </summary>
        protected override Dictionary<StepTableType, PinType> PinType_Match => new Dictionary<StepTableType, PinType>()
        {
            {StepTableType.OKY1,PinType.OKY1},
            {StepTableType.IO1,PinType.IO1}
        };

        protected override void SpecialOptionSetting()
        {
            base.SpecialOptionSetting();

            BaseViewBinFile.Option.Add(OptionItem.RecommendedIC, QSpeechBinFile.QSpeechBinFileInfo.RecommendedIC);
            BaseViewBinFile.Option.Add(OptionItem.UsedRom, QSpeechBinFile.QSpeechBinFileInfo.UsedRom, QSpeechBinFile.QSpeechBinFileInfo.UsedRom, "{0:X}");
            BaseViewBinFile.Option.Add(OptionItem.TotalRom, EvData.Length, EvData.Length, "0x{0:X}");
            BaseViewBinFile.Option.Add(OptionItem.RecommendedUsedRom, QSpeechBinFile.QSpeechBinFileInfo.RecommendedUsedRom, QSpeechBinFile.QSpeechBinFileInfo.RecommendedUsedRom, "{0:X}");

            var vsCount = MaxVoiceSectionCount;
            // With ToggleOnOff disabled, one fewer voice section is allowed, e.g. 16 becomes 15.
            if (BinFile.TryGetOption<SwitchType>(OptionItem.ToggleOnOff, out var _toggle) && _toggle.Value == SwitchType.Disabled) vsCount = vsCount - 1;
            BaseViewBinFile.Option.Add(OptionItem.MaxVoiceSectionCount, vsCount, vsCount);
            BaseViewBinFile.Option.Add(OptionItem.MaxStepCount, MaxStepCount, MaxStepCount);
            BaseViewBinFile.Option.Add(OptionItem.SupportReadCodeChecksum, QSpeechBinFile.QSpeechBinFileInfo.SupportReadCodeChecksum, QSpeechBinFile.QSpeechBinFileInfo.SupportReadCodeChecksum ? 1 : 0);

            SetPOPSentence();
            SetPinSentence();

            if (
                BinFile.ApplicationVersion.CompareTo(3, 0) >= 0
                && BinFile.ApplicationVersion.CompareTo(3, 50) <= 0
                && QSpeechBinFile.Sentences.ContainsKey(StepTableType.OKY1)
                && BinFile.TryGetOption<SwitchType>(OptionItem.OKYSentenceSequential, out var _op)
                && _op.Value == SwitchType.Disabled
            )
            {
                // Groups end steps by sentence number. _step counts the steps since the previous
                // end step, including the end step itself, so each entry pairs a segment length
                // with the step that ends it.
                var dic = new Dictionary<int, List<Tuple<int, NY3BaseStep>>>();
                var _step = 0;

                foreach (var it in QSpeechBinFile.Sentences[StepTableType.OKY1].OfType<NY3BaseStep>())
                {
                    if (!dic.ContainsKey(it.Sentence)) dic.Add(it.Sentence, new List<Tuple<int, NY3BaseStep>>());

                    _step++;
                    if (it.IsEnd)
                    {
                        dic[it.Sentence].Add(Tuple.Create(_step, it));
                        _step = 0;
                    }
                }

                foreach (var it in dic)
                {
                    // A sentence split into more than one segment, whose first segment has an odd
                    // length and second an even one, disables CheckBit; e.g. segments of 3 and 2
                    // steps. Every end mark except the last is then cleared, so the segments read
                    // as one sentence.
                    if (it.Value.Count > 1 && it.Value[0].Item1 % 2 != 0 && it.Value[1].Item1 % 2 == 0) BaseViewBinFile.Option.Add(OptionItem.CheckBit, SwitchType.Disabled);
                    for (var i = 0; i < it.Value.Count - 1; i++) it.Value[i].Item2.IsEnd = false;
                }
            }
        }

        /// <summary>
        /// Limits for this series, some shown as options: 16 voice sections (one fewer when
        /// ToggleOnOff is disabled), 2 sentences and 64 steps.
        /// </summary>
        protected int MaxVoiceSectionCount { get { return 16; } }
        protected int MaxMuteSectionCount { get { return 0; } }
        protected int MaxSentenceCount { get { return 2; } }
        protected int MaxStepCount { get { return 64; } }
        protected override BaseOptionRegister OptionRegister { get { return new Map.Map_NY3BB_OptionRegister(); } }
        protected override Dictionary<PinType, BaseOptionRegister> PinsOptionRegister { get { return new Map.Map_NY3BB_PinsOptionRegister(); } }
    }
}
