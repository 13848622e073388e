/*
 * Describes a step with twenty pins across ports A to E and exposes its fields as typed options.
 * TryGetOption rebuilds a lookup table on every call from the step's current fields plus the
 * output signals of a fixed set of pins. It returns an entry only when the stored option's type
 * matches the requested T, so later changes to the step are always reflected.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    public class NY4plusStep : NY3BaseStep
    {
        /// <summary>
        /// Builds a new list on each read, so changing the returned list does not affect later
        /// reads. QuanenoRiffNY4plusStep uses this order both to read and to write output signals,
        /// so reordering it changes the file layout.
        /// </summary>
        public override List<PinType> PinTypes
        {
            get {
                return new List<PinType>() { PinType.PA0,
                                             PinType.PA1,
                                             PinType.PA2,
                                             PinType.PA3,
                                             PinType.PB0,
                                             PinType.PB1,
                                             PinType.PB2,
                                             PinType.PB3,
                                             PinType.PC0,
                                             PinType.PC1,
                                             PinType.PC2,
                                             PinType.PC3,
                                             PinType.PD0,
                                             PinType.PD1,
                                             PinType.PD2,
                                             PinType.PD3,
                                             PinType.PE0,
                                             PinType.PE1,
                                             PinType.PE2,
                                             PinType.PE3
                                                       };
            }
        }

        public override bool TryGetOption<T>(OptionItem optionItem, out Option<T> result)
        {
            result = null;

            // Each option is built with the field value twice; for IsEnd the second argument is 1
            // or 0 instead of the bool.
            var options = new Dictionary<OptionItem, BaseOption> { { OptionItem.Sentence, new Option<int>(this.Sentence, this.Sentence) },
                                                                   { OptionItem.SectionType, new Option<byte>(this.SectionType, this.SectionType) },
                                                                   { OptionItem.SectionIndex, new Option<int>(this.SectionIndex, this.SectionIndex) },
                                                                   { OptionItem.PlaySpeed, new Option<int>(this.PlaySpeed, this.PlaySpeed) },
                                                                   { OptionItem.IsEnd, new Option<bool>(this.IsEnd, this.IsEnd ? 1 : 0) } };

            // Only these nine pins map to output-signal options, so the signals of the other
            // eleven pins cannot be fetched through this method.
            var outputsignals = new Dictionary<OptionItem, PinType> { { OptionItem.PA0_OutputSignal, PinType.PA0 },
                                                                      { OptionItem.PA1_OutputSignal, PinType.PA1 },
                                                                      { OptionItem.PA2_OutputSignal, PinType.PA2 },
                                                                      { OptionItem.PA3_OutputSignal, PinType.PA3 },
                                                                      { OptionItem.PB0_OutputSignal, PinType.PB0 },
                                                                      { OptionItem.PB1_OutputSignal, PinType.PB1 },
                                                                      { OptionItem.PB2_OutputSignal, PinType.PB2 },
                                                                      { OptionItem.PB3_OutputSignal, PinType.PB3 },
                                                                      { OptionItem.PC2_OutputSignal, PinType.PC2 } };
            foreach (var item in outputsignals)
            {
                // A pin with no entry in OutputSignal adds no option, so a request for it returns
                // false rather than a null value.
                if (this.OutputSignal.ContainsKey(item.Value))
                {
                    // Signals are stored as Option<string>, so these entries match only when T is
                    // string; the second argument is fixed at 0.
                    options.Add(item.Key, new Option<string>(this.OutputSignal[item.Value], 0));
                }
            }

            // Returns false when the item is absent or when T differs from the stored type, with
            // result left null. For example, asking for Sentence as Option<byte> fails because it
            // was stored as Option<int>.
            return options.ContainsKey(optionItem) && ((result = options[optionItem] as Option<T>) != null);
        }
    }
}
