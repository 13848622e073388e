/*
 * Device identified by a DeviceType that runs in-system programming of a bin file under a
 * configure object.
 */
using Quaneno.Bin.Core;

namespace Quaneno.USBClassLibrary
{
   public interface IInSystemProgramingDevice
   {
      DeviceType Type { get; }

      IDeviceResult ExecuteInSystemPrograming(IBinFile binFile, InSystemProgramingConfigure configure);
   }
}
