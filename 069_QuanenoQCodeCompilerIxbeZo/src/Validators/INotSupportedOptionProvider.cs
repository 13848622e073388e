/*
 * Supplies the reserved word ids of options that are not supported.
 */
using Quaneno.QCode.Syntax;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IxbeZo.Validators
{
    internal interface INotSupportedOptionProvider
    {
        IEnumerable<ReservedWordId> ReservedWords { get; }
    }
}
