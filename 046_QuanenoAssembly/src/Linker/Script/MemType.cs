/*
 * Memory area types. Each Description gives the type's text name, such as ro or bss, and None has
 * empty text.
 */
using System.ComponentModel;

namespace Quaneno.Assembly.Linker.Script
{
    internal enum MemType
    {
        [Description("")]
        None,
        [Description("bss")]
        Bss,
        [Description("ro")]
        Ro,
        [Description("rw")]
        Rw,
        [Description("zp")]
        Zp,
        [Description("scale")]
        Scale,
    }
}
