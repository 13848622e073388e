/*
 * Reports IO1, IO2, IO3 and OKY2 and answers option lookups from the base step's Sentence,
 * SectionType, SectionIndex and IsEnd values, PlaySpeed as CarrierSpeed, and all four pins' output
 * signals, OKY2 under OutputSignalAssistant2.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    public class NY3DAStep : NY3BaseStep
    {
        /// <summary>
        /// Pin order here matches the order of the output-signal entries below, though the
        /// dictionary lookup itself does not depend on it.
        /// </summary>
        public override List<PinType> PinTypes => new List<PinType>
        {
            PinType.IO1,PinType.IO2,PinType.IO3,PinType.OKY2
        };

        public override bool TryGetOption<T>(OptionItem optionItem, out Option<T> result)
        {
            result = null;
            var _dict = new Dictionary<OptionItem, BaseOption>
            {
                {OptionItem.Sentence, new Option<int>(Sentence, Sentence)},
                {OptionItem.SectionType, new Option<byte>(SectionType, SectionType)},
                {OptionItem.SectionIndex, new Option<int>(SectionIndex, SectionIndex)},
                {OptionItem.CarrierSpeed, new Option<int>(PlaySpeed, PlaySpeed)},
                {OptionItem.ConditionIsEnd, new Option<bool>(IsEnd, IsEnd ? 1 : 0)},
                {OptionItem.OutputSignalIO1, new Option<string>(OutputSignal[PinType.IO1], 0)},
                {OptionItem.OutputSignalIO2, new Option<string>(OutputSignal[PinType.IO2], 0)},
                {OptionItem.OutputSignalIO3, new Option<string>(OutputSignal[PinType.IO3], 0)},
                {OptionItem.OutputSignalAssistant2, new Option<string>(OutputSignal[PinType.OKY2], 0)}
            };
            // An item missing from the dictionary, such as OutputSignalAssistant1, returns false
            // with result null.
            return _dict.ContainsKey(optionItem) && (result = _dict[optionItem] as Option<T>) != null;
        }
    }
}
