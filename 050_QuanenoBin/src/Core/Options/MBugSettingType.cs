/*
 * BugMode is 0, and so the default; Fixed is 1.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    public enum MBugSettingType
    {
        [Description("Bug Mode")]
        BugMode,
        [Description("Fixed")]
        Fixed
    }
}
