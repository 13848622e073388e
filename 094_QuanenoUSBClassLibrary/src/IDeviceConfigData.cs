using System.Collections.Generic;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Core.Options.Data;

namespace Quaneno.USBClassLibrary
{
    public interface IDeviceConfigData
    {
        List<UploadConfigDetail> GetConfigDetailItems();
    }
}
