namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// 值修改的handle
    /// </summary>
    public delegate void ValueChangedEventHandle<T>(T oldValue, T newValue);
}
