/*
 * Maps a fraction with an s or d suffix, such as 3/8s or 1/2d, to the matching sink or drive Fd
 * value from a fixed table. Unmatched text is reported as not recognized.
 */
using System;
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.Options.Converters
{
    class FdConverter : IOptionValueConverter
    {
        /// <summary>
        /// Filled once by the static constructor with ten entries; all keys are lowercase with no
        /// spaces.
        /// </summary>
        static Dictionary<string, Fd> mapping;

        static FdConverter()
        {
            mapping = new Dictionary<string, Fd>();
            mapping["1/4s"] = Fd.SINK_1_4;
            mapping["3/8s"] = Fd.SINK_3_8;
            mapping["1/2s"] = Fd.SINK_1_2;
            mapping["5/8s"] = Fd.SINK_5_8;
            mapping["3/4s"] = Fd.SINK_3_4;

            mapping["1/4d"] = Fd.DRIVE_1_4;
            mapping["3/8d"] = Fd.DRIVE_3_8;
            mapping["1/2d"] = Fd.DRIVE_1_2;
            mapping["5/8d"] = Fd.DRIVE_5_8;
            mapping["3/4d"] = Fd.DRIVE_3_4;
        }

        public bool TryConvertFrom(string value, Quaneno.Core.ITextLocation location, QCode.Compiler.IErrorCollect ec, out object result)
        {
            // This normalizing lets "1 / 2 D" match the 1/2d key.
            var s = value.ToLower().Trim().Replace(" ", "");
            if (mapping.ContainsKey(s))
            {
                result = mapping[s];
                return true;
            }
            ec.Add(location, QCodeErrorId.CONFIG_OPTION_VALUE_NOT_RECOGNIZED);
            result = null;
            return false;
        }
    }
}
