using Quaneno.Core;
using Quaneno.QCode.Compiler.IxbeZo.IOPinMappings;

namespace Quaneno.QCode.Compiler.IxbeZo.Services
{
    /// <summary>
    /// Presents the pin setup as an IxbeZo IO info object.
    /// </summary>
    internal interface IIoPinService
    {
        IIxbeZoIoInfo AsIoInfo();
    }
}
