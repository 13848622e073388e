namespace Quaneno.Core
{
    /// <summary>
    /// ANY is 1 and SINGLE is 2.
    /// </summary>
    public enum TouchWakeUpMode
    {
        UNKNOWN = -1,
        ANY = 0x0001,
        SINGLE = 0x0002,

        // Names the tools use: one that respells or restates a member above shares its value.
        StopWakeup = 0x3
    }
}
