/*
 * Lists unsupported option values, each given as a pair of ReservedWordId values.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY45.Processors.Validators.IoRules
{
    interface INotSupportedOptionValueProvider
    {
        IEnumerable<Tuple<ReservedWordId, ReservedWordId>> ReservedWords { get; }
    }
}
