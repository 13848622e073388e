/*
 * A Quaneno2 step with two output pins, IO1 and IO2, exposing its settings and both pin signals as
 * typed options built afresh on each lookup. The base class's GetOption turns a false result from
 * this lookup into an exception.
 */
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// 2パターン
    /// </summary>
    public class NY2BAStep : NY2BaseStep
    {
        public override List<PinType> PinTypes => new List<PinType>() { PinType.IO1, PinType.IO2 };

        public override bool TryGetOption<T>(OptionItem optionItem, out Option<T> result)
        {
            result = null;

            // Every entry is evaluated before the lookup, so a missing IO1 or IO2 key in
            // OutputSignal throws KeyNotFoundException for any item, not just the output ones.
            var options = new Dictionary<OptionItem, BaseOption>
            {
                { OptionItem.Sentence, new Option<int>(Sentence, Sentence) },
                { OptionItem.SectionType, new Option<byte>(SectionType, SectionType) },
                { OptionItem.SectionIndex, new Option<int>(SectionIndex, SectionIndex) },
                { OptionItem.PlaySpeed, new Option<int>(PlaySpeed, PlaySpeed) },
                { OptionItem.IsEnd, new Option<bool>(IsEnd, IsEnd ? 1 : 0) },
                { OptionItem.EnvelopeLength, new Option<int>(EnvelopeLength, EnvelopeLength) },
                { OptionItem.IO1Output, new Option<string>(OutputSignal[PinType.IO1], 0) },
                { OptionItem.IO2Output, new Option<string>(OutputSignal[PinType.IO2], 0) },
                { OptionItem.Tempo, new Option<int>(Tempo, Tempo) },
                { OptionItem.SectionId, new Option<int>(SectionId, SectionId) }
            };

            if (!options.ContainsKey(optionItem)) { return false; }

            result = options[optionItem] as Option<T>;

            // False for items this step lacks, such as IO3Output, and for a known item requested
            // with the wrong type.
            return result != null;
        }
    }
}
