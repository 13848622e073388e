using Quaneno.Core;

namespace Quaneno.USBClassLibrary
{
    public interface IEVDevice
    {
        /// <summary>
        /// Shows whether an EV chip is present.
        /// </summary>
        bool HasEvChip { get; }

        /// <summary>
        /// 開啟 NX-Programmer 後，預設為此裝置
        /// </summary>
        IDeviceResult GetEvType(out Ev ev);
    }
}
