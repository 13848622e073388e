namespace Quaneno.QCode
{
    /// <summary>
    /// The values IEmulationState reports through Status.
    /// </summary>
    public enum DeviceStatus
    {
        Ready, // 准备就绪
        Disconnected, // 断开连接
        Downloading, // 下载中
        Running, // 运行中
        Paused, // 暂停中
        Sleeping, // 休眠
    }
}
