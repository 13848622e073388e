/*
 * A Quaneno2 step with a single output pin, IO1, whose settings and signal are read back by option
 * item. Each lookup builds a fresh table from the step's current properties and picks one entry.
 * The lookup fails when the item is absent or its stored type does not match.
 */
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// END, SEED
    /// </summary>
    public class NY2AAStep : NY2BaseStep
    {
        /// <summary>
        /// The base constructor reads this to seed OutputSignal, so IO1 starts with an empty-string
        /// entry that the option table below indexes.
        /// </summary>
        public override List<PinType> PinTypes => new List<PinType>() { PinType.IO1 };

        public override bool TryGetOption<T>(OptionItem optionItem, out Option<T> result)
        {
            result = null;

            var options = new Dictionary<OptionItem, BaseOption>
            {
                { OptionItem.Sentence, new Option<int>(Sentence, Sentence) },
                { OptionItem.SectionType, new Option<byte>(SectionType, SectionType) },
                { OptionItem.SectionIndex, new Option<int>(SectionIndex, SectionIndex) },
                { OptionItem.PlaySpeed, new Option<int>(PlaySpeed, PlaySpeed) },
                { OptionItem.IsEnd, new Option<bool>(IsEnd, IsEnd ? 1 : 0) },
                { OptionItem.EnvelopeLength, new Option<int>(EnvelopeLength, EnvelopeLength) },
                { OptionItem.IO1Output, new Option<string>(OutputSignal[PinType.IO1], 0) },
                { OptionItem.Tempo, new Option<int>(Tempo, Tempo) },
                { OptionItem.SectionId, new Option<int>(SectionId, SectionId) }
            };

            if (!options.ContainsKey(optionItem)) { return false; }

            result = options[optionItem] as Option<T>;

            return result != null;
        }
    }
}
