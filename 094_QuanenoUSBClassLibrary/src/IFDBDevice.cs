namespace Quaneno.USBClassLibrary
{
    /// <summary>
    /// Marks the FDB writers.
    /// </summary>
    public interface IFDBDevice
    {
    }
}
