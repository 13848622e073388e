using Mp3Like.Service;
using Quaneno.Mp3Like.Core.Enums;
using System.Threading;

namespace Mp3Like.Data.DownloadInfo
{
    /// <summary>
    /// Settings for one download of a bin file to a device. When unset, DownloadAction is All and
    /// Token is the default token, which never signals cancellation.
    /// </summary>
    class DownloadConfig
    {
        /// <summary>
        /// Usb设备服务
        /// </summary>
        public UsbDeviceService DeviceService { get; set; }
        /// <summary>
        /// 设备类型
        /// </summary>
        public DeviceType DeviceType { get; set; }
        /// <summary>
        /// Bin文件路径
        /// </summary>
        public string BinFilePath { get; set; }
        /// <summary>
        /// Otpid
        /// </summary>
        public NyOtpId OtpId { get; set; }
        /// <summary>
        /// Cancel
        /// </summary>
        public CancellationToken Token { get; set; }
        /// <summary>
        /// 下载方式
        /// </summary>
        public DownloadActionType DownloadAction { get; set; } = DownloadActionType.All;
    }
}
