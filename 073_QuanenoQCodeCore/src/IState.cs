/*
 * Declares a named state that holds a settable list of paths.
 */
using System.Collections.Generic;

namespace Quaneno.QCode.Core
{
    public interface IState<T>
    {
        string Name { get; set; }
        List<T> Pathes { get; set; }
    }
}
