namespace Quaneno.QCode.Compiler.Resources
{
    /// <summary>
    /// 资源槽供应器
    /// </summary>
    interface IResourceSlotProvider
    {
        /// <summary>
        /// 请求一个插槽
        /// </summary>
        /// <returns>成功则返回槽,失败则返回null</returns>
        ResourceSlot Request();

    }
}
