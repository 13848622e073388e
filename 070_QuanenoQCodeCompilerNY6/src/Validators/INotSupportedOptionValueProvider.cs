/*
 * Supplies pairs of reserved-word ids, each pair naming an option and a value that are not
 * supported.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY6.Validators {
    interface INotSupportedOptionValueProvider {
        IEnumerable<Tuple<ReservedWordId, ReservedWordId>> ReservedWords { get; }
    }
}
