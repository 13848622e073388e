/*
 * Maps an input-voltage-level name to an InputVoltageLevel, ignoring case and surrounding spaces.
 * It accepts either cmos and ttl or the level names themselves.
 */
using System;
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.Options.Converters
{
    class InputVoltageConverter : IOptionValueConverter
    {
        static Dictionary<string, InputVoltageLevel> mapping;

        static InputVoltageConverter()
        {
            mapping = new Dictionary<string, InputVoltageLevel>();
            // There are two keys per level: cmos and vih7_vil3 give VIH7_VIL3, and ttl and
            // vih5_vil2 give VIH5_VIL2. Add throws on a repeated key.
            mapping.Add("cmos", InputVoltageLevel.VIH7_VIL3);
            mapping.Add("vih7_vil3", InputVoltageLevel.VIH7_VIL3);
            mapping.Add("ttl", InputVoltageLevel.VIH5_VIL2);
            mapping.Add("vih5_vil2", InputVoltageLevel.VIH5_VIL2);
        }

        public bool TryConvertFrom(string value, Quaneno.Core.ITextLocation location, QCode.Compiler.IErrorCollect ec, out object result)
        {
            var s = value.ToLower().Trim();
            if (mapping.ContainsKey(s))
            {
                result = mapping[s];
                return true;
            }

            // The message lists only the level names, though the aliases are accepted too.
            ec.Add(location, QCodeErrorId.CONFIG_OPTION_VALUE_EXPECTED, "VIH7_VIL3 / VIH5_VIL2");
            result = null;
            return false;

        }
    }
}
