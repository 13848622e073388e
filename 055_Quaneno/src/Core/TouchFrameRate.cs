namespace Quaneno.Core
{
    /// <summary>
    /// FRAME_SIZE_32MS is 1 and FRAME_SIZE_16MS is 2.
    /// </summary>
    public enum TouchFrameRate
    {
        UNKNOWN = -1,
        FRAME_SIZE_32MS = 0x0001,
        FRAME_SIZE_16MS = 0x0002,

        // Names the tools use: one that respells or restates a member above shares its value.
        High = 0x3,
        Low = 0x4
    }
}
