using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// Element names of the option file: one settings element for each chip family.
    /// </summary>
    internal static class OptionXmlFileNode
    {
        /// <summary>
        /// Filled by index, so families that are one value under two names share their entry.
        /// </summary>
        internal static Dictionary<ChipFamily, string> ConfigName { get; } = new Dictionary<ChipFamily, string>
        {
            [ChipFamily.NY5] = "NY5Config",
            [ChipFamily.IxbeZo] = "NY5Config",
            [ChipFamily.NY6] = "NY6Config",
            [ChipFamily.VALRATRA] = "NY7Config",
            [ChipFamily.NX1] = "NX1Config",
        };
    }
}
