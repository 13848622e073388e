namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// Tx和Mx接口
    /// </summary>
    public interface ITxFileInfo
    {
        //
        // 摘要:
        //     获取文件名
        string Name { get; }

        //
        // 摘要:
        //     获取Tx/Mx总占用字节数
        int Length { get; }
    }
}
