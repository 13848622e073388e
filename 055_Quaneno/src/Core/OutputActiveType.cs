namespace Quaneno.Core
{
    /// <summary>
    /// The values are implicit: Active_Low is 0 and Active_High is 1.
    /// </summary>
    public enum OutputActiveType
    {
        Active_Low,
        Active_High,
        Unknown = -1,

        // Names the tools use: one that respells or restates a member above shares its value.
        Low = 2
    }
}
