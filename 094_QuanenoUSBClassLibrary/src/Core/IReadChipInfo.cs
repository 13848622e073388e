/*
 * Reads EV chip information for a bin file, returning the Ev through an out parameter.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;

namespace Quaneno.USBClassLibrary.Core
{
    public interface IReadChipInfo
    {
        IDeviceResult ReadEvChipInfo(IBinFile binFile, out Ev ev);
    }
}
