using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
    /// <summary>
    /// Modulo has no templates of its own; the resolver builds it from the division templates.
    /// </summary>
    class VariableModuloImplementService : IVariableModuloImplementService
    {
        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression expr)
        {
            return new ModuloVarOpImplementResolver().FindImplements(provider, expr);
        }
    }
}
