/*
 * Supplies a sequence of reserved word identifiers for an unsupported-option check, without
 * checking anything itself.
 */
using System.Collections.Generic;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.VALRATRA.Validators
{
    internal interface INotSupportedOptionProvider
    {
        IEnumerable<ReservedWordId> ReservedWords { get; }
    }
}
