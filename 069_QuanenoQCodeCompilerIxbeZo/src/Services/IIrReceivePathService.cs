/*
 * Looks up IR receive paths by integer code and enumerates all of them.
 */
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IxbeZo.Services
{
    internal interface IIrReceivePathService
    {
        bool Exists(int code);
        IQCodeIrReceivePath Get(int code);

        IEnumerable<IQCodeIrReceivePath> Paths { get; }
    }
}
