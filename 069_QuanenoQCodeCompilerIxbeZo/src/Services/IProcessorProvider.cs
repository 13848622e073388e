/*
 * Supplies the available IProcessor instances as an enumerable.
 */
using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IxbeZo.Services
{
    internal interface IProcessorProvider
    {
        IEnumerable<IProcessor> Items { get; }
    }
}
