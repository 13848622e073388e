/*
 * Supplies reserved-word ids of options that a validator reports as unsupported.
 */
using System.Collections.Generic;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY6.Validators {
    interface INotSupportedOptionProvider {
        IEnumerable<ReservedWordId> ReservedWords { get; }
    }
}
