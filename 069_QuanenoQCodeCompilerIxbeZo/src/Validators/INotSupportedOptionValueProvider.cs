/*
 * Supplies pairs of reserved word ids that name option values which are not supported.
 */
using Quaneno.QCode.Syntax;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IxbeZo.Validators
{
    internal interface INotSupportedOptionValueProvider
    {
        IEnumerable<Tuple<ReservedWordId, ReservedWordId>> ReservedWords { get; }
    }
}
