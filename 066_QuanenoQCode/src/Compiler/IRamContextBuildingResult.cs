/*
 * Build result holding user RAM contexts in a dictionary sorted by integer key.
 */
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler
{
    public interface IRamContextBuildingResult : IExtraResult
    {
        SortedDictionary<int, UserRamContext> UserRamContexts { get; }
    }
}
