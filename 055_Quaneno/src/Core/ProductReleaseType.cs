namespace Quaneno.Core
{
    /// <summary>
    /// Implicit values run from 0 to 3, and there is no unknown member.
    /// </summary>
    public enum ProductReleaseType
    {
        Release,
        Debug,
        Beta,
        Alpha
    }
}
