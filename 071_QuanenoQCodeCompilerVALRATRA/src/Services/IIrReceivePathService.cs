/*
 * Looks up IR receive paths by an integer code, with an existence test, and enumerates every path.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.VALRATRA.Model;

namespace Quaneno.QCode.Compiler.VALRATRA.Services
{
    internal interface IIrReceivePathService
    {
        bool Exists(int code);
        IQCodeIrReceivePath Get(int code);
        IEnumerable<IQCodeIrReceivePath> Paths { get; }
    }
}
