/*
 * Download from a path with an owner object or an optional CancellationToken, or from a loaded
 * IBinFile with ConfigData.
 */
using Quaneno.Bin.Core;
using System.Threading;

namespace Quaneno.USBClassLibrary
{
   public interface IDownloadabledDevice
   {
      IDeviceResult Download(string path, object owner);

      IDeviceResult Download(string path, CancellationToken cancellationToken = default);

      IDeviceResult Download(IBinFile binFile, ConfigData config);
   }
}
