/*
 * Reads the current-format NY2AA bin file. When an "xqti" RIFF chunk exists, it builds an
 * NY2ViewBinFile from that chunk. SpecialOptionSetting then adds the POP and Jump sentence
 * options, pin sentence ranges and the OKY1 step range on top of what the base class set up. Both
 * are overrides, so the base reader decides when they run, and the option work expects
 * QToneBinFile and BaseViewBinFile to already hold the parsed data.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Map;
using Quaneno.Core;
using Quaneno.Tools;
using Quaneno.Util;

namespace Quaneno.Bin.Core
{
    internal class NY2AABinFileReader : absNY2BinFileReader
    {

        public NY2AABinFileReader(string fileName) : base(fileName) { }
        public NY2AABinFileReader(Stream stream, bool releaseStream) : base(stream, releaseStream) { }
        protected override void InitializationInformation()
        {
            // Without an "xqti" chunk, BinFile is left as it was. The chunk body is read only when
            // it is not an end chunk, but the view file is created and converted in either case.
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
            // The base settings run first, so everything below builds on options and pins the base
            // class has already added.
            base.SpecialOptionSetting();
            var ranges = new List<System.Tuple<OptionItem, OptionItem, NYRange>>
            {
                System.Tuple.Create(OptionItem.POP_Sentence, OptionItem.POP_Sentence_StepTableType, GetObject<NYRange>(QToneBinFile.POP_Sentence)),
                System.Tuple.Create(OptionItem.Jump_Sentence, OptionItem.Jump_Sentence_StepTableType, GetObject<NYRange>(QToneBinFile.Jump_Sentence)),
            };

            foreach (var range in ranges)
            {
                // A missing range gives 0 for both option values. For the step-table option, the
                // second value is 1 only when the range exists and its type is OKY1, so a missing
                // range yields OKY1 with 0.
                BaseViewBinFile.Option.Add(range.Item1, range.Item3?.Range ?? 0, range.Item3?.Range ?? 0);
                BaseViewBinFile.Option.Add(range.Item2, range.Item3?.StepTableType ?? StepTableType.OKY1, range.Item3?.StepTableType == StepTableType.OKY1 ? 1 : 0);
            }

            // Applies only to files written by the ToneSeriesCommon tool at versions 1,50 through
            // 1,70 inclusive, as judged by CompareTo; the IO1 value is passed through unchanged.
            if (Info.ToolName == EnumEx.GetDescription(ToolId.ToneSeriesCommon)
                && Info.Version.CompareTo(1, 50) >= 0 && Info.Version.CompareTo(1, 70) <= 0)
            {
                FixInternalFeedbackSentenceRange<NY2AAStep>(
                    new Dictionary<PinType, int>
                    {
                        [PinType.IO1] = 8734,
                    });
            }

            // Pins absent from the view are skipped, so sentence ranges never add pins.
            foreach (var pin_Sentence in QToneBinFile.Pin_Sentence.Where(pin_Sentence => BaseViewBinFile.Pins.ContainsKey(pin_Sentence.Key)))
                GetPin(pin_Sentence.Key)?.SetRange(pin_Sentence.Value, SentencesModeType.First);

            // Only the OKY1 entry of Range is used, and only when the view has an OKY1 pin; the
            // step table type is passed along with the range.
            foreach (var range in QToneBinFile.Range.Where(range => range.Key == StepTableType.OKY1).Where(range => BaseViewBinFile.Pins.ContainsKey(PinType.OKY1)))
                GetPin(PinType.OKY1)?.SetRange(range.Value, StepTableType.OKY1, SentencesModeType.First);
        }

        protected override int MaxSentenceCount => 32;

        /// <summary>
        /// A new register instance is built on every access, and the same holds for the pins
        /// register below.
        /// </summary>
        protected override BaseOptionRegister OptionRegister => new Map_NY2AA_OptionRegister();

        protected override Dictionary<PinType, BaseOptionRegister> PinsOptionRegister => new Map_NY2AA_PinsOptionRegister();
    }

}
