namespace Quaneno.Core
{
    /// <summary>
    /// Settings that go with a configuration block conversion or a chip download; each chip kind
    /// has its own class of them, and users cast to the one they know.
    /// </summary>
    public interface IConfigData
    {
    }
}
