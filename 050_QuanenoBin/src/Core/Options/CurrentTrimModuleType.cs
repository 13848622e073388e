/*
 * VT is 0 and is labelled Vt; BJT is 1; both values are set explicitly.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    public enum CurrentTrimModuleType
    {
        [Description("Vt")]
        VT = 0x00,
        [Description("BJT")]
        BJT = 0x01,
    }
}
