namespace Quaneno.QCode.Compiler.VALRATRA.Services.impls
{
    using Quaneno.QCode.Compiler.Model;
    using Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl;
    using Quaneno.QCode.Compiler.Service;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Modulo has no instructions of its own; the resolver reuses the divider.
    /// </summary>
    class VariableModuloImplementService : IVariableModuloImplementService
    {
        /// <summary>
        /// The resolver asks the divide service for a division whose second target receives the remainder.
        /// </summary>
        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression expr)
        {
            return new ModuloVarOpImplementResolver().FindImplements(provider, expr);
        }
    }
}
