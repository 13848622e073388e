/*
 * A Quaneno2 data step driving five pins, OKY2 and IO1 to IO4, and answering option queries about
 * its timing, section and per-pin output signals. TryGetOption rebuilds the full item table from
 * current property values on every call. It returns the requested entry only if the entry exists
 * and was stored with the requested type.
 */
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// DATA SECTION(OKY2, IO1, IO2, IO3, IO4)
    /// </summary>
    public class NY2CAStep : NY2BaseStep
    {
        /// <summary>
        /// Each read returns a new list. The base constructor reads it once to create the five
        /// empty OutputSignal entries that the option table below indexes.
        /// </summary>
        public override List<PinType> PinTypes =>
            new List<PinType>()
            {
                PinType.OKY2,
                PinType.IO1,
                PinType.IO2,
                PinType.IO3,
                PinType.IO4
            };

        public override bool TryGetOption<T>(OptionItem optionItem, out Option<T> result)
        {
            result = null;

            var options = new Dictionary<OptionItem, BaseOption>
            {
                { OptionItem.Sentence, new Option<int>(Sentence,Sentence) },
                { OptionItem.SectionType, new Option<byte>(SectionType, SectionType) },
                { OptionItem.SectionIndex, new Option<int>(SectionIndex, SectionIndex) },
                { OptionItem.PlaySpeed, new Option<int>(PlaySpeed, PlaySpeed) },
                { OptionItem.IsEnd, new Option<bool>(IsEnd, IsEnd ? 1 : 0) },
                { OptionItem.EnvelopeLength, new Option<int>(EnvelopeLength,EnvelopeLength) },
                { OptionItem.OKY2Output, new Option<string>(OutputSignal[PinType.OKY2],  0) },
                { OptionItem.IO1Output, new Option<string>(OutputSignal[PinType.IO1],  0) },
                { OptionItem.IO2Output, new Option<string>(OutputSignal[PinType.IO2],  0) },
                { OptionItem.IO3Output, new Option<string>(OutputSignal[PinType.IO3],  0) },
                { OptionItem.IO4Output, new Option<string>(OutputSignal[PinType.IO4],  0) },
                { OptionItem.Tempo, new Option<int>(Tempo, Tempo) },
                { OptionItem.SectionId, new Option<int>(SectionId, SectionId) }
            };

            if (!options.ContainsKey(optionItem)) { return false; }

            result = options[optionItem] as Option<T>;

            return result != null;
        }
    }
}
