/*
 * Reports IO1 as its only pin and answers option lookups from the base step's Sentence,
 * SectionType, SectionIndex and IsEnd values plus the IO1 output signal under OutputSignalIO1.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    public class NY3BAStep : NY3BaseStep
    {
        public override List<PinType> PinTypes => new List<PinType>
        {
            PinType.IO1
        };

        public override bool TryGetOption<T>(OptionItem optionItem, out Option<T> result)
        {
            // Stays null for an unknown item or a type mismatch, since the assignment in the
            // return runs only after ContainsKey succeeds.
            result = null;
            var _dict = new Dictionary<OptionItem, BaseOption>
            {
                {OptionItem.Sentence, new Option<int>(Sentence, Sentence)},
                {OptionItem.SectionType, new Option<byte>(SectionType, SectionType)},
                {OptionItem.SectionIndex, new Option<int>(SectionIndex, SectionIndex)},
                {OptionItem.ConditionIsEnd, new Option<bool>(IsEnd, IsEnd ? 1 : 0)},
                {OptionItem.OutputSignalIO1, new Option<string>(OutputSignal[PinType.IO1], 0)}
        };
            return _dict.ContainsKey(optionItem) && (result = _dict[optionItem] as Option<T>) != null;
        }
    }
}
