using System.ComponentModel;

namespace Quaneno.QCode.Core.Project
{
	/// <summary>
	/// Describes the I2CMode enumeration.
	/// </summary>
    [DefaultValue(I2CMode.Master)]
    public enum I2CMode {
        /// <summary>
        /// Description text is the shown label; the type-level default is Master.
        /// </summary>
        [Description("Master")]
        Master = 0,
        [Description("Slave")]
        Slave = 1,
    }
}
