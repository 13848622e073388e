namespace Quaneno.Core
{
    /// <summary>
    /// Times1 is 0, Times2 1 and Times4 2. The value is an index, not the factor itself.
    /// </summary>
    public enum TouchKeyScanTimeFactor
    {
        Times1,
        Times2,
        Times4,
        Unknown = -1,

        // Names the tools use: one that respells or restates a member above shares its value.
        Double = 3,
        None = 4,
        Normal = 5,
        Single = 6,
        ThreeTimes = 7,
        Twice = 8
    }
}
