using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// Element names of the option file: one settings element for each chip family.
    /// </summary>
    internal static class OptionXmlFileNode
    {
        internal static Dictionary<ChipFamily, string> ConfigName { get; } = new Dictionary<ChipFamily, string>
        {
            [ChipFamily.IxbeZo] = "NY5Config",
            [ChipFamily.NY6] = "NY6Config",
            [ChipFamily.VALRATRA] = "NY7Config",
            [ChipFamily.NX1] = "NX1Config",
        };
    }
}
