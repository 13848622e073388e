/*
 * Exposes the register collectors as one enumerable set.
 */
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY45.Processors.Registers
{
    interface IRegisterCollectorCollection
    {
        IEnumerable<IRegisterCollector> Collectors { get; }
    }
}
