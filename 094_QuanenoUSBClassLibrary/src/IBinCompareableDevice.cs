/*
 * Device that compares a bin file under a config, returning IDeviceResult.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;

namespace Quaneno.USBClassLibrary
{
    public interface IBinCompareableDevice
    {
        IDeviceResult BinCompare(IBinFile binFile, IConfigData config);
    }
}
