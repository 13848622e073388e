/*
 * Reports OKY1, IO1 and IO2 and answers option lookups from the base step's Sentence, SectionType,
 * SectionIndex and IsEnd values, PlaySpeed as CarrierSpeed, and the three pins' output signals,
 * OKY1 under OutputSignalAssistant1.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    public class NY3CBStep : NY3BaseStep
    {
        public override List<PinType> PinTypes => new List<PinType>
        {
            PinType.OKY1,PinType.IO1,PinType.IO2
        };

        public override bool TryGetOption<T>(OptionItem optionItem, out Option<T> result)
        {
            result = null;
            // Rebuilt on each call; every OutputSignal indexer read runs even when only Sentence
            // is requested.
            var _dict = new Dictionary<OptionItem, BaseOption>
            {
                {OptionItem.Sentence, new Option<int>(Sentence, Sentence)},
                {OptionItem.SectionType, new Option<byte>(SectionType, SectionType)},
                {OptionItem.SectionIndex, new Option<int>(SectionIndex, SectionIndex)},
                {OptionItem.CarrierSpeed, new Option<int>(PlaySpeed, PlaySpeed)},
                {OptionItem.ConditionIsEnd, new Option<bool>(IsEnd, IsEnd ? 1 : 0)},
                {OptionItem.OutputSignalAssistant1, new Option<string>(OutputSignal[PinType.OKY1], 0)},
                {OptionItem.OutputSignalIO1, new Option<string>(OutputSignal[PinType.IO1], 0)},
                {OptionItem.OutputSignalIO2, new Option<string>(OutputSignal[PinType.IO2], 0)}
            };
            // CarrierSpeed must be requested as int and signals as string, else the as cast yields
            // null and false.
            return _dict.ContainsKey(optionItem) && (result = _dict[optionItem] as Option<T>) != null;
        }
    }
}
