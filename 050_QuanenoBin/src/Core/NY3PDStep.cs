/*
 * A power-down step that exposes its common step fields, the output signals of OKY1, OKY2 and IO2,
 * and an Invert string as typed options.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// 斷電
    /// </summary>
    public class NY3PDStep : NY3BaseStep
    {
        /// <summary>
        /// 對應PIN腳輸出
        /// </summary>
        public override List<PinType> PinTypes => new List<PinType> { PinType.OKY1, PinType.OKY2, PinType.IO2 };

        /// <summary>
        /// Empty by default; read back as the WAITEBKY輸入訊號是 option.
        /// </summary>
        public string Invert { get; set; } = string.Empty;

        /// <inheritdoc/>
        public override bool TryGetOption<T>(OptionItem optionItem, out Option<T> result)
        {
            result = null;
            // Only the three pins in PinTypes have signal entries, so asking for IO1 or IO3 output
            // reaches the ContainsKey check and returns false.
            Dictionary<OptionItem, BaseOption> options = new Dictionary<OptionItem, BaseOption>
            {
                { OptionItem.SentenceIndex, new Option<int>(Sentence, Sentence) },
                { OptionItem.StepType, new Option<byte>(SectionType, SectionType) },
                { OptionItem.SectionIndex, new Option<int>(SectionIndex, SectionIndex) },
                { OptionItem.PlaySpeed, new Option<int>(PlaySpeed, PlaySpeed) },
                { OptionItem.IsEnd, new Option<bool>(IsEnd, IsEnd ? 1 : 0) },
                { OptionItem.OKY1輸出訊號, new Option<string>(OutputSignal[PinType.OKY1]) },
                { OptionItem.OKY2輸出訊號, new Option<string>(OutputSignal[PinType.OKY2]) },
                { OptionItem.IO2輸出訊號, new Option<string>(OutputSignal[PinType.IO2]) },
                { OptionItem.WAITEBKY輸入訊號是, new Option<string>(Invert) }
            };
            if (!options.ContainsKey(optionItem))
            {
                return false;
            }

            // IsEnd is stored as Option<bool>, so it is found only when T is bool; any other T
            // makes the cast null and the method return false.
            result = options[optionItem] as Option<T>;
            return result != null;
        }
    }
}
