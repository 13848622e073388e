namespace Quaneno.QCode.Core.Project
{
	/// <summary>
	/// Describes the IrWakeupType enumeration.
	/// </summary>
    public enum IrWakeupType {
        /// <summary>
        /// SW is zero, so an unset value reads as SW.
        /// </summary>
        SW = 0,
        HW = 1,
    }
}
