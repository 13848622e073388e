/*
 * Reports OKY1 and IO1 and answers option lookups from the base step's Sentence, SectionType,
 * SectionIndex and IsEnd values plus both pins' output signals, OKY1 under OutputSignalAssistant1
 * and IO1 under OutputSignalIO1.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    public class NY3BBStep : NY3BaseStep
    {
        public override List<PinType> PinTypes => new List<PinType>
        {
            PinType.OKY1,PinType.IO1
        };

        public override bool TryGetOption<T>(OptionItem optionItem, out Option<T> result)
        {
            result = null;
            // The second Option argument is the value itself for numeric values, 1 or 0 for IsEnd,
            // and 0 for signal strings.
            var _dict = new Dictionary<OptionItem, BaseOption>
            {
                {OptionItem.Sentence, new Option<int>(Sentence, Sentence)},
                {OptionItem.SectionType, new Option<byte>(SectionType, SectionType)},
                {OptionItem.SectionIndex, new Option<int>(SectionIndex, SectionIndex)},
                {OptionItem.ConditionIsEnd, new Option<bool>(IsEnd, IsEnd ? 1 : 0)},
                {OptionItem.OutputSignalAssistant1, new Option<string>(OutputSignal[PinType.OKY1], 0)},
                {OptionItem.OutputSignalIO1, new Option<string>(OutputSignal[PinType.IO1], 0)}
            };
            return _dict.ContainsKey(optionItem) && (result = _dict[optionItem] as Option<T>) != null;
        }
    }
}
