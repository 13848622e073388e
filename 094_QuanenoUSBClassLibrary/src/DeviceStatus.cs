/*
 * Status values a device reports, numbered 0 to 14, followed by alias names that share those
 * numbers.
 */
namespace Quaneno.USBClassLibrary
{
    public enum DeviceStatus
    {
        Disconnect = 0,
        Download   = 1,
        Pause      = 2,
        Ready      = 3,
        Reset      = 4,
        Run        = 5,
        Sleep      = 6,
        Stop       = 7,
        HardwareReset = 8,
        ConnectionLost = 9,
        Standby         = 10,
        CheckVDDFail = 11,
        ICNoResponse = 12,
        Stepping = 13,
        Unknow = 14,

        // Names the tools use: each restates a member above and shares its value.
        Running = Run,
        /// <summary>
        /// Busy holds the same value as Download, so the two can never appear as separate case
        /// labels in one switch.
        /// </summary>
        Busy = Download,
        Paused = Pause,
        Connected = Ready,
        Sleeping = Sleep,
        Unavailable = Disconnect,
        Disconnection = Disconnect,
        Unknown = Unknow,
    }
}
