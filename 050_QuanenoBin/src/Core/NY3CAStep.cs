/*
 * Reports IO1 and IO2 and answers option lookups from the base step's Sentence, SectionType,
 * SectionIndex and IsEnd values, PlaySpeed exposed as CarrierSpeed, and the IO1 and IO2 output
 * signals.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    public class NY3CAStep : NY3BaseStep
    {
        /// <summary>
        /// A new list is returned on each access, so callers changing it do not alter later
        /// results.
        /// </summary>
        public override List<PinType> PinTypes => new List<PinType>
        {
            PinType.IO1,PinType.IO2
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
                {OptionItem.OutputSignalIO2, new Option<string>(OutputSignal[PinType.IO2], 0)}
        };
            // Returns true only for a listed item whose option type matches T.
            return _dict.ContainsKey(optionItem) && (result = _dict[optionItem] as Option<T>) != null;
        }
    }
}
