/*
 * Holds IR receive paths keyed by an integer code rather than a name, with Exists, Get and Paths.
 */
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY6.Services {
    interface IIrReceivePathService {
        bool Exists(int code);
        IQCodeIrReceivePath Get(int code);
        IEnumerable<IQCodeIrReceivePath> Paths { get; }
    }
}
