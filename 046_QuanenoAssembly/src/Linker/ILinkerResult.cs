/*
 * Public link result: success flag, messages and the map.
 */
using System.Collections.Generic;

namespace Quaneno.Assembly.Linker
{
    public interface ILinkerResult
    {
        bool Success { get; }

        List<LinkerMessage> Messages { get; }

        IMapResult Map { get; }
    }
}
