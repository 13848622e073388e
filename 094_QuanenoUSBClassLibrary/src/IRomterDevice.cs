namespace Quaneno.USBClassLibrary
{
    /// <summary>
    /// Marks the Romter programmers.
    /// </summary>
    public interface IRomterDevice
    {
    }
}
