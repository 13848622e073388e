/*
 * A step that exposes its common fields and the output signals of OKY1, IO2 and OKY2 as typed
 * options; unlike the other steps shown, it has no Invert value.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// 斷電15ms
    /// </summary>
    public class NY3PEStep : NY3BaseStep
    {
        /// <summary>
        /// 對應PIN腳輸出
        /// </summary>
        public override List<PinType> PinTypes => new List<PinType> { PinType.OKY1, PinType.IO2, PinType.OKY2 };

        /// <inheritdoc/>
        public override bool TryGetOption<T>(OptionItem optionItem, out Option<T> result)
        {
            result = null;
            // Built fresh per call from current properties, in the same order as PinTypes. There
            // is no WAITEBKY輸入訊號是 entry, so that item returns false here.
            Dictionary<OptionItem, BaseOption> options = new Dictionary<OptionItem, BaseOption>
            {
                { OptionItem.SentenceIndex, new Option<int>(Sentence, Sentence) },
                { OptionItem.StepType, new Option<byte>(SectionType, SectionType) },
                { OptionItem.SectionIndex, new Option<int>(SectionIndex, SectionIndex) },
                { OptionItem.PlaySpeed, new Option<int>(PlaySpeed, PlaySpeed) },
                { OptionItem.IsEnd, new Option<bool>(IsEnd, IsEnd ? 1 : 0) },
                { OptionItem.OKY1輸出訊號, new Option<string>(OutputSignal[PinType.OKY1]) },
                { OptionItem.IO2輸出訊號, new Option<string>(OutputSignal[PinType.IO2]) },
                { OptionItem.OKY2輸出訊號, new Option<string>(OutputSignal[PinType.OKY2]) }
            };
            if (!options.ContainsKey(optionItem))
            {
                return false;
            }

            // A null cast result means the item exists but T differs from its stored type; for
            // example, StepType needs T = byte.
            result = options[optionItem] as Option<T>;
            return result != null;
        }
    }
}
