/*
 * Shared base for the NY3 chip readers. It applies the common output-signal, LVR and mode-switch
 * revisions, and it maps POP and pin sentence data from QSpeechBinFile onto view options and pins.
 * Subclasses override POP_Sentence, Pin_Sentence and PinType_Match to add modes or step tables.
 * Each subclass calls base.SpecialOptionSetting first, then calls SetPOPSentence and
 * SetPinSentence once its own options are in place.
 */
namespace Quaneno.Bin.Core
{
    using Quaneno.Bin.Core.Options;
    using Quaneno.Bin.Factory;

    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal abstract class absNY3PBBinFileReader : AsicsBinFileReader
    {
        protected absNY3PBBinFileReader(string fileName) : base(fileName) { }
        protected absNY3PBBinFileReader(System.IO.Stream stream, bool releaseStream) : base(stream, releaseStream) { }
        /// <summary>
        /// A new ReviseConfigure is built on each access and holds the current BinFile, tool name,
        /// version and option register.
        /// </summary>
        protected ReviseConfigure ReviseConfigure => new ReviseConfigure
        {
            BinFile = this.BinFile,
            ToolName = this.Info.ToolName,
            Version = this.Info.Version,
            OptionRegister = this.OptionRegister,
        };
        protected override void SpecialOptionSetting()
        {
            // The three revisions run in this order, each with its own freshly built
            // configuration.
            VerifyFactory.ReviseNY3OutputSignal(this.ReviseConfigure);
            VerifyFactory.ReviseNY3LVR(this.ReviseConfigure);
            VerifyFactory.ReviseNY3ModeSwitch(this.ReviseConfigure);
        }

        protected virtual List<Tuple<OptionItem, OptionItem, NYRange>> POP_Sentence => new List<Tuple<OptionItem, OptionItem, NYRange>>
            {
                Tuple.Create(OptionItem.POP_Sentence, OptionItem.POP_Sentence_StepTableType, this.GetObject<NYRange>(QSpeechBinFile.POP_Sentence)),
            };

        protected void SetPOPSentence()
        {
            foreach (var item in this.POP_Sentence)
            {
                // A null range object yields 0 for the POP value and OKY1 for its step table.
                this.BaseViewBinFile.Option.Add(item.Item1, item.Item3?.Range ?? 0, item.Item3?.Range ?? 0, null);
                // The digital value is 0x01 when the step table is OKY1 and 0x00 otherwise.
                this.BaseViewBinFile.Option.Add(item.Item2, item.Item3?.StepTableType ?? StepTableType.OKY1, (long)((item.Item3?.StepTableType ?? StepTableType.OKY1) == StepTableType.OKY1 ? 0x01 : 0x00));
            }
        }
        protected virtual Dictionary<SentencesModeType, Tuple<Dictionary<PinType, IRange>, Dictionary<StepTableType, int>>> Pin_Sentence => new Dictionary<SentencesModeType, Tuple<Dictionary<PinType, IRange>, Dictionary<StepTableType, int>>>
            {
                { SentencesModeType.First, Tuple.Create(QSpeechBinFile.Pin_Sentence, QSpeechBinFile.Range) },
            };
        protected virtual Dictionary<StepTableType, PinType> PinType_Match => new Dictionary<StepTableType, PinType>
        {
            { StepTableType.OKY1, PinType.OKY1 },
        };
        protected void SetPinSentence()
        {
            foreach (var item in this.Pin_Sentence)
            {
                // Only pins present in the view get their sentence range; other entries in the
                // table are ignored.
                var della_Pin = item.Value.Item1.Where(pin_Sentence => this.BaseViewBinFile.Pins.ContainsKey(pin_Sentence.Key));
                foreach (var pin in della_Pin)
                    this.GetPin(pin.Key)?.SetRange(pin.Value, item.Key);
                var della_Range = item.Value.Item2;
                // Each step table range goes to the pin that PinType_Match maps it to, for example
                // the OKY2 range to the OKY2 pin; a range is skipped when it has no mapping or the
                // pin is absent.
                foreach (var range in della_Range)
                    if (this.PinType_Match.ContainsKey(range.Key) && this.BaseViewBinFile.Pins.ContainsKey(this.PinType_Match[range.Key]))
                        this.GetPin(this.PinType_Match[range.Key])?.SetRange(range.Value, range.Key, item.Key);
            }
        }
    }
}
