/*
 * Exposes a device's configuration as a list of UploadConfigDetail items.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core.Options;

namespace Quaneno.USBClassLibrary
{
    public interface IDeviceConfigData
    {
        List<UploadConfigDetail> GetConfigDetailItems();
    }
}
