/*
 * A step type that exposes its index, type, section, speed, end flag, the output signals of five
 * pins and an Invert string as typed options looked up by item.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// 開機讀取命令
    /// </summary>
    public class NY3DBStep : NY3BaseStep
    {
        /// <summary>
        /// 對應PIN腳輸出
        /// </summary>
        public override List<PinType> PinTypes => new List<PinType> { PinType.OKY1, PinType.OKY2, PinType.IO1, PinType.IO2, PinType.IO3 };

        /// <summary>
        /// Empty by default; returned as the WAITEBKY輸入訊號是 option.
        /// </summary>
        public string Invert { get; set; } = string.Empty;


        /// <inheritdoc/>
        public override bool TryGetOption<T>(OptionItem optionItem, out Option<T> result)
        {
            result = null;
            // The map is rebuilt on every call, so it reflects current property values. Keys must
            // stay distinct, since a repeated key in the initializer throws on every call.
            Dictionary<OptionItem, BaseOption> options = new Dictionary<OptionItem, BaseOption>
            {
                { OptionItem.SentenceIndex, new Option<int>(Sentence, Sentence) },
                { OptionItem.StepType, new Option<byte>(SectionType, SectionType) },
                { OptionItem.SectionIndex, new Option<int>(SectionIndex, SectionIndex) },
                { OptionItem.PlaySpeed, new Option<int>(PlaySpeed, PlaySpeed) },
                { OptionItem.IsEnd, new Option<bool>(IsEnd, IsEnd ? 1 : 0) },
                { OptionItem.OKY1輸出訊號, new Option<string>(OutputSignal[PinType.OKY1]) },
                { OptionItem.OKY2輸出訊號, new Option<string>(OutputSignal[PinType.OKY2]) },
                { OptionItem.IO1輸出訊號, new Option<string>(OutputSignal[PinType.IO1]) },
                { OptionItem.IO2輸出訊號, new Option<string>(OutputSignal[PinType.IO2]) },
                { OptionItem.IO3輸出訊號, new Option<string>(OutputSignal[PinType.IO3]) },
                { OptionItem.WAITEBKY輸入訊號是, new Option<string>(Invert) }
            };
            if (!options.ContainsKey(optionItem))
            {
                return false;
            }

            // The cast yields null when T does not match the stored type, e.g. asking for IsEnd
            // with T = int, so a known item can still return false.
            result = options[optionItem] as Option<T>;
            return result != null;
        }
    }
}
