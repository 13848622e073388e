using System.ComponentModel;

namespace Quaneno.QCode.Core.Project
{
	/// <summary>
	/// Describes the StorageMode enumeration.
	/// </summary>
    public enum StorageMode {
        /// <summary>
        /// Disable is zero, so an unset value reads as Disable.
        /// </summary>
        [Description("Disable")]
        Disable = 0,
        [Description("Manual")]
        Manual = 1,
        [Description("Auto")]
        Auto = 2,

        // The storage dialog's modes, in the same order; the location is hidden while disabled.
        AllIOWakeup = Disable,
        _Hidden = Disable,
        PushIsWakeup = Manual,
        PushIsWakeup_NX1EF = Auto,
    }
}
