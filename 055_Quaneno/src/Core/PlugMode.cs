/*
 * Plug modes Disable, AlwaysOn and RegisterControl take 0 to 2, and UNKNOWN is -1.
 */
using System.ComponentModel;

namespace Quaneno.Core
{
    public enum PlugMode
    {
        [Description("Disable")]
        Disable,
        [Description("Always On")]
        AlwaysOn,
        [Description("Register Control")]
        RegisterControl,
        [Description("Not set")]
        UNKNOWN = -1
    }
}
