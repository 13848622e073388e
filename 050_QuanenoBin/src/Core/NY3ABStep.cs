/*
 * Reports OKY1 as its only pin and answers option lookups with the base step's Sentence,
 * SectionType, SectionIndex and IsEnd values plus the OKY1 output signal, listed under
 * OutputSignalAssistant1.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    public class NY3ABStep : NY3BaseStep
    {
        public override List<PinType> PinTypes => new List<PinType>
        {
            PinType.OKY1
        };

        public override bool TryGetOption<T>(OptionItem optionItem, out Option<T> result)
        {
            result = null;
            // Built fresh on each call, so every entry, including the OutputSignal lookup, is
            // evaluated whichever item is asked for.
            var _dict = new Dictionary<OptionItem, BaseOption>
            {
                {OptionItem.Sentence, new Option<int>(Sentence, Sentence)},
                {OptionItem.SectionType, new Option<byte>(SectionType, SectionType)},
                {OptionItem.SectionIndex, new Option<int>(SectionIndex, SectionIndex)},
                {OptionItem.ConditionIsEnd, new Option<bool>(IsEnd, IsEnd ? 1 : 0)},
                {OptionItem.OutputSignalAssistant1, new Option<string>(OutputSignal[PinType.OKY1], 0)}
            };
            return _dict.ContainsKey(optionItem) && (result = _dict[optionItem] as Option<T>) != null;
        }
    }
}
