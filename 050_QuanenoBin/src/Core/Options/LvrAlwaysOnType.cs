/*
 * Sysenb is 0, labelled SYSENB and the default; Always is 1.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    public enum LvrAlwaysOnType
    {
        [Description("SYSENB")]
        Sysenb,
        [Description("Always")]
        Always
    }
}
