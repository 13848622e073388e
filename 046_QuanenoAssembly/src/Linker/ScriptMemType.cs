/*
 * Script memory types with implicit values 0 to 5, each tagged with a lowercase Description such
 * as bss or ro.
 */
namespace Quaneno.Assembly.Linker
{
    using System.ComponentModel;

    internal enum ScriptMemType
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
