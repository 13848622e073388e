/*
 * Resolves the pins that the key options of a bin file point to, and maps step tables to pins.
 * Each key pin is read through a pair of options: an on/off switch, and the key option that is
 * read only when the switch is on.
 */
using System;
using System.Collections.Generic;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Html.Core.Util
{
    class PinTypeManager
    {
        public static PinType? GetPin(PinType pinType, IBinFileWarp binfile)
        {
            var map = new Dictionary<PinType, PinSelectOption>
            {
                { PinType.Pin0, new PinSelectOption { OnOffOption = OptionItem.PIN0_ON_OFF, KeyOption = OptionItem.PIN0_KEY }},
                { PinType.IO5, new PinSelectOption { OnOffOption = OptionItem.IO5_ON_OFF, KeyOption = OptionItem.IO5_KEY}}
            };
            // Only Pin0 and IO5 are in the map; any other pin type throws KeyNotFoundException.
            var option = map[pinType];
            var onOffSwitch = binfile.GetOption(option.OnOffOption) as ITypeResult<SwitchType>;
            // A missing switch, a result of another type, or a switch set to Off all give null.
            if (onOffSwitch == null || onOffSwitch.Value == SwitchType.Off)
            {
                return null;
            }
            var pinSwitch = binfile.GetOption(option.KeyOption) as ITypeResult<PinType>;
            if (pinSwitch == null)
            {
                return null;
            }
            return pinSwitch.Value;
        }

        public static PinType ConvertToPinType(StepTableType table)
        {
            var map = new Dictionary<StepTableType, PinType>
            {
                { StepTableType.Oky1Step, PinType.Pin0 },
                { StepTableType.Oky2Step, PinType.IO5 },
                { StepTableType.Io1Step, PinType.IO1 },
            };
            // Oky1Step maps to Pin0, Oky2Step to IO5 and Io1Step to IO1; any other table throws.
            if (map.ContainsKey(table))
            {
                return map[table];
            }
            throw new Exception("unknown step table");
        }
        
        public static IList<PinType> GetOkyPins(IBinFileWarp binfile)
        {
            var map = new Dictionary<OptionItem, OptionItem>
            {
                { OptionItem.PIN0_ON_OFF, OptionItem.PIN0_KEY},
                { OptionItem.IO5_ON_OFF, OptionItem.IO5_KEY}
            };
            // The list always starts with Pin0 and IO5. Each enabled switch then appends the pin
            // its key option names, so the same pin can appear twice.
            var result = new List<PinType>(new[] { PinType.Pin0, PinType.IO5 });
            foreach (var pair in map)
            {
                var optionResult = binfile.GetOption(pair.Key);
                // A missing or Off switch skips that pair.
                if (optionResult == null) continue;
                var onOffSwitch = optionResult as ITypeResult<SwitchType>;
                if (onOffSwitch == null || onOffSwitch.Value == SwitchType.Off) continue;
                optionResult = binfile.GetOption(pair.Value);
                // Unlike GetPin, this cast does not test the result first: a null key result or a
                // result of another type throws here instead of being skipped.
                var pinType = (Result<PinType>)optionResult;
                result.Add(pinType.Value);
            }
            return result;
        }


        /// <summary>
        /// Pairs the on/off option with the key option that is read when that switch is on.
        /// </summary>
        private struct PinSelectOption
        {
            public OptionItem OnOffOption;
            public OptionItem KeyOption;
        }
    }

}
