/*
 * Reports no pins and answers option lookups only with the base step's Sentence, SectionType,
 * SectionIndex and IsEnd values; any output-signal item is absent and yields false.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    public class NY3ACStep : NY3BaseStep
    {
        public override List<PinType> PinTypes => new List<PinType>
        {
        };

        public override bool TryGetOption<T>(OptionItem optionItem, out Option<T> result)
        {
            result = null;
            var _dict = new Dictionary<OptionItem, BaseOption>
            {
                {OptionItem.Sentence, new Option<int>(Sentence, Sentence)},
                {OptionItem.SectionType, new Option<byte>(SectionType, SectionType)},
                {OptionItem.SectionIndex, new Option<int>(SectionIndex, SectionIndex)},
                {OptionItem.ConditionIsEnd, new Option<bool>(IsEnd, IsEnd ? 1 : 0)}
            };
            // Requesting ConditionIsEnd as Option<int> finds an Option<bool>, so the as cast
            // yields null and false is returned.
            return _dict.ContainsKey(optionItem) && (result = _dict[optionItem] as Option<T>) != null;
        }
    }
}
