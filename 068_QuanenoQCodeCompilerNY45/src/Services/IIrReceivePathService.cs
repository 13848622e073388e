/*
 * Exposes the QCodeIrReceivePath entries as one sequence.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.NY45.Model.Paths;

namespace Quaneno.QCode.Compiler.NY45.Services
{
    interface IIrReceivePathService
    {
        IEnumerable<QCodeIrReceivePath> Paths { get; }
    }
}
