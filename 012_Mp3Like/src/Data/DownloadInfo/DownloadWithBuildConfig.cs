using Mp3Like.Service;
using Quaneno.Mp3Like.Core.Data;
using Quaneno.Mp3Like.Core.Enums;
using System.Collections.Generic;
using System.Threading;

namespace Mp3Like.Data.DownloadInfo
{
    /// <summary>
    /// Settings for a build followed by a download. Garbage starts as an empty list, DownloadAction
    /// defaults to All, and an unset Token never signals cancellation.
    /// </summary>
    class DownloadWithBuildConfig
    {
        /// <summary>
        /// 垃圾
        /// </summary>
        public List<string> Garbage { get; set; } = new List<string>();
        /// <summary>
        /// Usb设备服务
        /// </summary>
        public UsbDeviceService DeviceService { get; set; }
        /// <summary>
        /// 配置
        /// </summary>
        public ProjectConfig ProjectConfig { get; set; }
        /// <summary>
        /// 下载方式
        /// </summary>
        public DownloadActionType DownloadAction { get; set; } = DownloadActionType.All;
        /// <summary>
        /// 设备类型
        /// </summary>
        public DeviceType DeviceType { get; set; }
        /// <summary>
        /// Cancel
        /// </summary>
        public CancellationToken Token { get; set; }
    }
}
