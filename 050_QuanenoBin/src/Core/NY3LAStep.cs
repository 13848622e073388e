/*
 * A Quaneno3 data step for pins OKY1 and IO1 to IO4 that exposes its sentence, section and speed
 * settings plus each pin's signal as options. The whole table is rebuilt per query, so results
 * reflect the property values at that moment.
 */
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// Data LB(OKY1, IO1, IO2, IO3, IO4)
    /// </summary>
    public class NY3LAStep : NY3BaseStep
    {
        public override List<PinType> PinTypes =>
            new List<PinType>()
            {
                PinType.OKY1,
                PinType.IO1,
                PinType.IO2,
                PinType.IO3,
                PinType.IO4
            };

        public override bool TryGetOption<T>(OptionItem optionItem, out Option<T> result)
        {
            result = null;

            // Unlike the Quaneno2 steps, there is no Tempo, EnvelopeLength or SectionId entry, so
            // those items return false here.
            var options = new Dictionary<OptionItem, BaseOption>
            {
                { OptionItem.Sentence, new Option<int>(Sentence,Sentence) },
                { OptionItem.SectionType, new Option<byte>(SectionType, SectionType) },
                { OptionItem.SectionIndex, new Option<int>(SectionIndex, SectionIndex) },
                { OptionItem.PlaySpeed, new Option<int>(PlaySpeed, PlaySpeed) },
                { OptionItem.IsEnd, new Option<bool>(IsEnd, IsEnd ? 1 : 0) },
                { OptionItem.OKY1Output, new Option<string>(OutputSignal[PinType.OKY1],  0) },
                { OptionItem.IO1Output, new Option<string>(OutputSignal[PinType.IO1],  0) },
                { OptionItem.IO2Output, new Option<string>(OutputSignal[PinType.IO2],  0) },
                { OptionItem.IO3Output, new Option<string>(OutputSignal[PinType.IO3],  0) },
                { OptionItem.IO4Output, new Option<string>(OutputSignal[PinType.IO4],  0) },
            };

            if (!options.ContainsKey(optionItem)) { return false; }

            // The cast gives null on a type mismatch, so SectionType must be asked for as byte,
            // not int.
            result = options[optionItem] as Option<T>;

            return result != null;
        }
    }
}
