/*
 * A sentence step limited to the eight pins PA0–PA3 and PB0–PB3, whose playback fields and pin
 * outputs are exposed as typed options through an OptionItem lookup.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Util;
using System;
using System.Collections.Generic;

namespace Quaneno.Bin.Core
{
    public class NY4Step : NY3BaseStep
    {
        public override List<PinType> PinTypes
        {
            get
            {
                // A new list is built on each get, so a caller can change it without affecting
                // other callers.
                return new List<PinType>() { PinType.PA0, PinType.PA1, PinType.PA2, PinType.PA3, PinType.PB0, PinType.PB1, PinType.PB2, PinType.PB3 };
            }
        }

        public override Boolean TryGetOption<T>(OptionItem optionItem, out Option<T> result)
        {
            result = null;

            // The table is rebuilt on every call and reads all eight OutputSignal pins up front,
            // even when a non-LED item is requested.
            Dictionary<OptionItem, BaseOption> options = new Dictionary<OptionItem, BaseOption>()
            {
                {OptionItem.PlayTime,  new Option<Int32>(this.Sentence, this.Sentence) },
                {OptionItem.PlayGroup,  new Option<Byte>(this.SectionType, (Int64)this.SectionType) },
                { OptionItem.PlayGroupIndex,  new Option<Int32>(this.SectionIndex, this.SectionIndex) },
                { OptionItem.PlaySpeed,   new Option<Int32>(this.PlaySpeed, this.PlaySpeed) },
                { OptionItem.PlayRepeatCount,   new Option<Boolean>(this.IsEnd, this.IsEnd ? (Int64)1 : (Int64)0) },
                { OptionItem.LED_A0,   new Option<String>(this.OutputSignal[PinType.PA0], 0) },
                { OptionItem.LED_A1,   new Option<String>(this.OutputSignal[PinType.PA1], 0) },
                { OptionItem.LED_A2,   new Option<String>(this.OutputSignal[PinType.PA2], 0) },
                { OptionItem.LED_A3,   new Option<String>(this.OutputSignal[PinType.PA3], 0) },
                { OptionItem.LED_B0,   new Option<String>(this.OutputSignal[PinType.PB0], 0) },
                { OptionItem.LED_B1,   new Option<String>(this.OutputSignal[PinType.PB1], 0) },
                { OptionItem.LED_B2,   new Option<String>(this.OutputSignal[PinType.PB2], 0) },
                { OptionItem.LED_B3,   new Option<String>(this.OutputSignal[PinType.PB3], 0) },
            };

            if (!options.ContainsKey(optionItem)) { return false; }

            // The as cast yields null when T differs from the stored type. For example, asking for
            // PlayTime with T = Byte returns false and a null result.
            result = options[optionItem] as Option<T>;

            return result != null;
        }
    }
}
