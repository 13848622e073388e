/*
 * Lists the reserved word Ids that a rule treats as unsupported options.
 */
using System.Collections.Generic;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY45.Processors.Validators.IoRules
{
    interface INotSupportedOptionProvider
    {
        IEnumerable<ReservedWordId> ReservedWords { get; }
    }
}
