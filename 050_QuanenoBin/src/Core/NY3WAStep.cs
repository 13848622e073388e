/*
 * A wait step that exposes its common fields, the output signals of OKY1, IO1 and IO2, and an
 * Invert string as typed options looked up by item.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// 等待
    /// </summary>
    public class NY3WAStep : NY3BaseStep
    {
        /// <summary>
        /// 對應PIN腳輸出
        /// </summary>
        public override List<PinType> PinTypes => new List<PinType> { PinType.OKY1, PinType.IO1, PinType.IO2 };
        /// <summary>
        /// Empty by default; returned unchanged as the WAITEBKY輸入訊號是 option.
        /// </summary>
        public string Invert { get; set; } = string.Empty;

        /// <inheritdoc/>
        public override bool TryGetOption<T>(OptionItem optionItem, out Option<T> result)
        {
            result = null;
            // Rebuilt on each call. OKY2 and IO3 have no entries, so requests for their output
            // signals return false at the ContainsKey check.
            Dictionary<OptionItem, BaseOption> options = new Dictionary<OptionItem, BaseOption>
            {
                { OptionItem.SentenceIndex, new Option<int>(Sentence, Sentence) },
                { OptionItem.StepType, new Option<byte>(SectionType, SectionType) },
                { OptionItem.SectionIndex, new Option<int>(SectionIndex, SectionIndex) },
                { OptionItem.PlaySpeed, new Option<int>(PlaySpeed, PlaySpeed) },
                { OptionItem.IsEnd, new Option<bool>(IsEnd, IsEnd ? 1 : 0) },
                { OptionItem.OKY1輸出訊號, new Option<string>(OutputSignal[PinType.OKY1]) },
                { OptionItem.IO1輸出訊號, new Option<string>(OutputSignal[PinType.IO1]) },
                { OptionItem.IO2輸出訊號, new Option<string>(OutputSignal[PinType.IO2]) },
                { OptionItem.WAITEBKY輸入訊號是, new Option<string>(Invert) }
            };
            if (!options.ContainsKey(optionItem))
            {
                return false;
            }

            // SentenceIndex, SectionIndex and PlaySpeed are stored as Option<int>, so they are
            // found only with T = int.
            result = options[optionItem] as Option<T>;
            return result != null;
        }
    }
}
