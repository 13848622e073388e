namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// EnabledChanged的handle
    /// </summary>
    public delegate void EnabledChangedEventHandle<T>(BaseOption<T> sender);
}
