/*
 * Works out which pin types the bin file's options select, and maps step tables to pin types. Each
 * OKY slot pairs an on/off switch option with a key option. The key's pin type is used only when
 * the switch reads other than Off.
 */
using System;
using System.Collections.Generic;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Html.Util
{
    class PinTypeManager
    {
        public static PinType? GetPin(PinType pinType, IBinFileWrap binfile)
        {
            // Only OKY1 and OKY2 have entries; any other pin type makes the indexer throw
            // KeyNotFoundException.
            var infoMap = new Dictionary<PinType, PinSelectOption>()
            {
                {PinType.OKY1, new PinSelectOption(){OnOffOption = OptionItem.QSpeech_Oky1Select, KeyOption = OptionItem.QSpeech_Oky1SelectKey}},
                {PinType.OKY2, new PinSelectOption(){OnOffOption = OptionItem.QSpeech_Oky2Select, KeyOption = OptionItem.QSpeech_Oky2SelectKey}},
            };

            PinSelectOption info = infoMap[pinType];

            var enableSwitchResult = binfile.GetOption(info.OnOffOption) as ITypeResult<SwitchType>;
            // A missing switch result, or one of another type, counts as off and gives null.
            if (enableSwitchResult == null || enableSwitchResult.Value == SwitchType.Off)
            {
                return null;
            }

            // Returns whatever pin type the key option holds, not the slot that was asked for.
            var typeResult = binfile.GetOption(info.KeyOption) as ITypeResult<PinType>;
            if (typeResult == null)
            {
                return null;
            }

            return typeResult.Value;
        }

        public static PinType ConvertToPinType(StepTableType table)
        {
            var map = new Dictionary<StepTableType, PinType>()
            {
                {StepTableType.StepTableOKY1, PinType.OKY1},
                {StepTableType.StepTableOKY2, PinType.OKY2},
                {StepTableType.StepTableIO1, PinType.IO1},
            };
            // Only the three listed step tables map to a pin type; any other throws.
            if (map.ContainsKey(table))
            {
                return map[table];
            }
            throw new Exception("unknown step table");
        }

        public static IList<PinType> GetOkyPins(IBinFileWrap binfile)
        {
            var infoMap = new Dictionary<OptionItem, OptionItem>()
            {
                {OptionItem.QSpeech_Oky1Select, OptionItem.QSpeech_Oky1SelectKey},
                {OptionItem.QSpeech_Oky2Select, OptionItem.QSpeech_Oky2SelectKey},
            };


            // The list always starts with OKY1 and OKY2, and each switched-on slot adds its key's
            // type, so a type can appear twice. Example: the OKY1 switch On with key IO1 gives
            // OKY1, OKY2, IO1.
            List<PinType> okys = new List<PinType>(new[] { PinType.OKY1, PinType.OKY2 });
            foreach (var pair in infoMap)
            {
                var enableSwitchResult = binfile.GetOption(pair.Key);
                if (enableSwitchResult == null)
                {
                    continue;
                }

                var result = enableSwitchResult as ITypeResult<SwitchType>;
                if (result == null)
                {
                    continue;
                }
                if (result.Value == SwitchType.Off)
                {
                    continue;
                }

                var typeResult = binfile.GetOption(pair.Value);
                // Unlike the switch, the key result is cast directly, so a result of another type
                // throws InvalidCastException instead of being skipped.
                var pinTypeResult = (Result<PinType>) typeResult;
                okys.Add(pinTypeResult.Value);
            }
            return okys;
        }

        /// <summary>
        /// The switch option and key option read for one slot.
        /// </summary>
        struct PinSelectOption
        {
            public OptionItem OnOffOption;
            public OptionItem KeyOption;
        }
    }
}
