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
    }
}
