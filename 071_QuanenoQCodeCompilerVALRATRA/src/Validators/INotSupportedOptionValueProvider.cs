/*
 * Supplies pairs of reserved word identifiers, each a two-item Tuple, for checking unsupported
 * option values.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.VALRATRA.Validators
{
    internal interface INotSupportedOptionValueProvider
    {
        IEnumerable<Tuple<ReservedWordId, ReservedWordId>> ReservedWords { get; }
    }
}
