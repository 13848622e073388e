/*
 * A Quaneno3 step with no output pins, answering option queries only for sentence, section type,
 * section index and the end flag.
 */
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// Address AZ ※SectionType=0 (LからMは絶対アドレスになる)
    /// </summary>
    public class NY3AAStep : NY3BaseStep
    {
        /// <summary>
        /// Empty, so the base constructor leaves OutputSignal with no entries and no output items
        /// are offered.
        /// </summary>
        public override List<PinType> PinTypes => new List<PinType>() { };

        public override bool TryGetOption<T>(OptionItem optionItem, out Option<T> result)
        {
            result = null;

            // PlaySpeed is set on the base class but left out of this table, so asking for it
            // returns false.
            var options = new Dictionary<OptionItem, BaseOption>
            {
                { OptionItem.Sentence, new Option<int>(Sentence,Sentence) },
                { OptionItem.SectionType, new Option<byte>(SectionType, SectionType) },
                { OptionItem.SectionIndex, new Option<int>(SectionIndex, SectionIndex) },
                { OptionItem.IsEnd, new Option<bool>(IsEnd, IsEnd ? 1 : 0) },
            };

            if (!options.ContainsKey(optionItem)) { return false; }

            result = options[optionItem] as Option<T>;

            return result != null;
        }
    }
}
