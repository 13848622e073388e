namespace Quaneno.QCode
{
    public enum DeviceTypes
    {
        None = -1,

        /// <summary>
        /// ICE设备
        /// </summary>
        Ice = 0,
        /// <summary>
        /// ICE2设备
        /// </summary>
        Ice2 = 1,
        /// <summary>
        /// Romter设备
        /// </summary>
        Romter = 2,
        /// <summary>
        /// 物联板
        /// </summary>
        NXProgrammer = 3,
        /// <summary>
        /// Placed after the last device, so it equals the four device types; None is not counted.
        /// </summary>
        Count
    }
}
