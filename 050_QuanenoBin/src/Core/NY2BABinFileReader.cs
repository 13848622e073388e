/*
 * Reads current-format NY2BA bin files, loading the "xqti" chunk the same way as the NY2AA reader.
 * It then sets POP and Jump sentence options, pin sentence ranges and step-table ranges. For files
 * from a span of tool versions, it patches internal feedback ranges for IO1 and IO2. It also
 * rounds each MIDI section's jump ROM size up to a multiple of 0x10. Options come from the NY2AA
 * option register, while pins use the NY2BA pins register.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Map;
using Quaneno.Core;
using Quaneno.Tools;
using Quaneno.Util;

namespace Quaneno.Bin.Core
{
    internal class NY2BABinFileReader : absNY2BinFileReader
    {
        public NY2BABinFileReader(string fileName) : base(fileName) { }
        public NY2BABinFileReader(Stream stream, bool releaseStream) : base(stream, releaseStream) { }
        protected override void InitializationInformation()
        {
            // Without an "xqti" chunk, BinFile is left as it was; the chunk body is skipped when
            // it is an end chunk, but conversion still runs.
            RiffChunk chunk;
            if (Chunks.TryGetChunk("xqti", out chunk)) {
                if (!chunk.EndChunk)
                    ReadChunk(chunk);

                BinFile = new NY2ViewBinFile(this);
                GetObject<NY2ViewBinFile>(BinFile)?.Convert(new QuanenoRiffNY2AABinFileInfo(BinaryReader, chunk, BinFileInfo.ChipSeries));
            }
        }
        protected override void SpecialOptionSetting()
        {
            base.SpecialOptionSetting();
            var ranges = new List<System.Tuple<OptionItem, OptionItem, NYRange>>
            {
                System.Tuple.Create(OptionItem.POP_Sentence, OptionItem.POP_Sentence_StepTableType, GetObject<NYRange>(QToneBinFile.POP_Sentence)),
                System.Tuple.Create(OptionItem.Jump_Sentence, OptionItem.Jump_Sentence_StepTableType, GetObject<NYRange>(QToneBinFile.Jump_Sentence)),
            };

            foreach (var range in ranges)
            {
                // A missing range gives 0 for both values; the step-table option's second value is
                // 1 only when the range exists and is OKY1.
                BaseViewBinFile.Option.Add(range.Item1, range.Item3?.Range ?? 0, range.Item3?.Range ?? 0);
                BaseViewBinFile.Option.Add(range.Item2, range.Item3?.StepTableType ?? StepTableType.OKY1, range.Item3?.StepTableType == StepTableType.OKY1 ? 1 : 0);
            }
            // Pin sentence ranges are set here, before the version patch below runs.
            foreach (var pin_Sentence in QToneBinFile.Pin_Sentence.Where(pin_Sentence => BaseViewBinFile.Pins.ContainsKey(pin_Sentence.Key)))
                GetPin(pin_Sentence.Key)?.SetRange(pin_Sentence.Value, SentencesModeType.First);

            // Applies only to ToneSeriesCommon files at versions 1,50 through 1,70 inclusive, as
            // judged by CompareTo; both pin values are passed through unchanged.
            if (Info.ToolName == EnumEx.GetDescription(ToolId.ToneSeriesCommon)
                && Info.Version.CompareTo(1, 50) >= 0 && Info.Version.CompareTo(1, 70) <= 0)
            {
                FixInternalFeedbackSentenceRange<NY2BAStep>(
                    new Dictionary<PinType, int>
                    {
                        [PinType.IO1] = 8733,
                        [PinType.IO2] = 8734,
                    });
            }

            // Maps each step table type to the pin that carries it. Types without an entry are
            // ignored, and only OKY1 is mapped.
            var pinTypeMatchs = new Dictionary<StepTableType, PinType>
            {
                [StepTableType.OKY1] = PinType.OKY1,
            };
            // A range is applied only when its type is mapped and the mapped pin exists in the
            // view.
            foreach (var range in QToneBinFile.Range.Where(range => pinTypeMatchs.ContainsKey(range.Key))
                .Where(range => BaseViewBinFile.Pins.ContainsKey(pinTypeMatchs[range.Key])))
                GetPin(pinTypeMatchs[range.Key])?.SetRange(range.Value, range.Key, SentencesModeType.First);

            foreach (var midiSection in QToneBinFile.MidiSections)
            {
                // Rounds the section end up to the next multiple of 0x10 from StartAddress; e.g.
                // RomSize 0x23 leaves remainder 3, adds 0xD, and gives JumpRomSize 0x30. A RomSize
                // already a multiple of 0x10 is kept as is.
                var testAddress = midiSection.StartAddress + midiSection.RomSize;

                if (midiSection.RomSize % 0x10 > 0)
                    testAddress += 0x10 - midiSection.RomSize % 0x10;

                midiSection.JumpRomSize = testAddress - midiSection.StartAddress;
                // TestJumpRomSize starts out equal to JumpRomSize.
                midiSection.TestJumpRomSize = midiSection.JumpRomSize;
            }
        }
        protected override int MaxSentenceCount => 32;

        protected override BaseOptionRegister OptionRegister => new Map_NY2AA_OptionRegister();

        /// <summary>
        /// Pin registers are NY2BA-specific, while the option register above is the NY2AA one.
        /// </summary>
        protected override Dictionary<PinType, BaseOptionRegister> PinsOptionRegister => new Map_NY2BA_PinsOptionRegister();
    }

}
