/*
 * Represents one step of a sentence table as a set of typed options. It exposes the pins a step
 * can use. It answers option lookups from a map that is rebuilt on every call from the step's own
 * fields and its output-signal table. IxbeZoStep adds nothing to IxbeZoVirtualStep.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    public class IxbeZoStep : IxbeZoVirtualStep
    {

    }

    public class IxbeZoVirtualStep : NY3BaseStep
    {
        
        /// <summary>
        /// Twenty pins, PA0 through PE3; a new list is created on each read, so callers can modify
        /// it freely.
        /// </summary>
        public override List<PinType> PinTypes => new List<PinType>() { PinType.PA0, PinType.PA1, PinType.PA2, PinType.PA3, PinType.PB0, PinType.PB1, PinType.PB2, PinType.PB3, PinType.PC0, PinType.PC1, PinType.PC2, PinType.PC3, PinType.PD0, PinType.PD1, PinType.PD2, PinType.PD3, PinType.PE0, PinType.PE1, PinType.PE2, PinType.PE3 };

        public override bool TryGetOption<T>(OptionItem optionItem, out Option<T> result)
        {
            result = null;


            Dictionary<OptionItem, BaseOption> optionMappings = new Dictionary<OptionItem, BaseOption>() { { OptionItem.Step, new Option<int>(Sentence, Sentence) },{ OptionItem.SpeechGroupByte, new Option<byte>(SectionType, SectionType) },{ OptionItem.SpeechNo, new Option<int>(SectionIndex, SectionIndex) },{ OptionItem.PlaySpeed, new Option<int>(PlaySpeed, PlaySpeed) },{ OptionItem.End, new Option<bool>(IsEnd, IsEnd ? 0x01 : 0x00) } };



            // Only nine of the twenty pins can report an output signal here, and each one is added
            // only when OutputSignal holds an entry for it.
            Dictionary<OptionItem, PinType> pinMappings = new Dictionary<OptionItem, PinType>() { { OptionItem.PA0_OutputSignal,PinType.PA0 }, { OptionItem.PA1_OutputSignal, PinType.PA1}, { OptionItem.PA2_OutputSignal, PinType.PA2}, { OptionItem.PA3_OutputSignal, PinType.PA3}, { OptionItem.PB0_OutputSignal,PinType.PB0 }, { OptionItem.PB1_OutputSignal, PinType.PB1}, { OptionItem.PB2_OutputSignal, PinType.PB2}, { OptionItem.PB3_OutputSignal, PinType.PB3}, { OptionItem.PC2_OutputSignal, PinType.PC2} };
            foreach (var item in pinMappings)
            {
                if (OutputSignal.ContainsKey(item.Value))
                {
                    optionMappings.Add(item.Key, new Option<string>(OutputSignal[item.Value], 0));
                }
            }


            if (!optionMappings.ContainsKey(optionItem))
            {
                return false;
            }
            // A stored option whose value type differs from T makes the cast yield null, so the
            // lookup returns false even though the key exists.
            result = optionMappings[optionItem] as Option<T>;
            return result != null;
        }
    }
}
