/*
 * Register is 0 and labelled Register Off; Auto is 1 and labelled Auto Off.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    public enum ExternalCrystalOscillatorBackupDisableType
    {
        [Description("Register Off")]
        Register,
        [Description("Auto Off")]
        Auto,
    }
}
