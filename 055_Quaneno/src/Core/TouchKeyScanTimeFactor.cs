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
        Unknown = -1
    }
}
