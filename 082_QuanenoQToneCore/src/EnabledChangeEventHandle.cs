namespace Quaneno.QTone.Core
{
    /// <summary>
    /// 表該功能開啟關閉要改變的單元是否皆可啟用或關閉
    /// </summary>
    public delegate void EnabledChangedEventHandle<T>(BaseOption<T> sender);
}
