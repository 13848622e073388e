/*
 * Page1 is 0 and Page2 is 1, so each value is one less than its page label.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    public enum MemoryPageType
    {
        [Description("1")]
        Page1,
        [Description("2")]
        Page2
    }
}
